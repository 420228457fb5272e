using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.PopOut;
using Xunit;

namespace Program.Tests.SlotUI
{
    [Collection("Engine")]
    public class BigWinPopOutTests
    {
        [Fact]
        public void BigWinPopOutShowsTheTierItsWinRatioReaches()
        {
            var scene = new SlotMachineScene(withController: false);
            var authority = scene.Root.AddComponent<EventDispatcher>();
            scene.Root.SetActive(true);

            var panelObject = new GameObject("BigWinPopOut");
            panelObject.SetActive(false);
            var panel = panelObject.AddComponent<BigWinPopOutPanel>();
            SlotMachineScene.Fill(panel, panelObject.transform);
            var tiers = new List<BigWinPopOutPanel.BinWinProperties>();
            foreach (var (type, ratio) in new[] { (BigWinType.BigWin, 5f), (BigWinType.SuperWin, 10f), (BigWinType.MegaWin, 20f), (BigWinType.UltraWin, 50f) })
                tiers.Add(new BigWinPopOutPanel.BinWinProperties { bigWinType = type, ratio = ratio, duration = 3 });
            SlotMachineScene.Set(panel, "bigWinPropertieses", tiers.ToArray());
            var winAmountText = new GameObject("WinAmount").AddComponent<UnityEngine.UI.Text>();
            winAmountText.gameObject.AddComponent<UITextNumberSlider>();
            SlotMachineScene.Set(panel, "winAmountText", winAmountText);
            SlotMachineScene.Set(panel, "useSlider", true);
            var shown = new List<string>();
            var reporter = panelObject.AddComponent<GenericUnityEventTriggerHandler>();
            var keys = new List<GenericUnityEventTriggerHandler.EventProperties>();
            foreach (BigWinType type in System.Enum.GetValues(typeof(BigWinType)))
            {
                var properties = new GenericUnityEventTriggerHandler.EventProperties { key = "PreActivePanel/Target:" + type, listener = new UnityEvent() };
                properties.listener.AddListener(() => shown.Add(properties.key));
                keys.Add(properties);
            }
            SlotMachineScene.Set(reporter, "eventPropertieses", keys.ToArray());
            SlotMachineScene.Set(panel, "stateTriggerHandler", reporter);

            var popOuts = new PopOutController();
            SlotMachineScene.Set(popOuts, "popOutPropertieses", new[]
            {
                new PopOutController.PopOutProperties { popOutType = PopOutController.PopOutType.BigWin, preTriggerDelay = 0.2f, popOutBase = panel }
            });
            popOuts.AuthorizeEventDispatcher((id, parameters) => { }, null);
            popOuts.Setup(authority, (type, blank) => { }, () => { });
            popOuts.RegisterCallback(PopOutController.PopOutType.BigWin, null, null);

            popOuts.TriggerPopOut(PopOutController.PopOutType.BigWin, 25f, 2500L);
            EngineLoop.Run(30);

            Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
            Assert.True(panelObject.activeSelf);
            Assert.Equal(new[] { "PreActivePanel/Target:MegaWin" }, shown);
            EngineLoop.Run(600);
            Assert.Equal("2,500", winAmountText.text);
            Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
        }
    }
}
