using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.PopOut;
using Xunit;

namespace Program.Tests.SlotUI
{
    [Collection("Engine")]
    public class FreeSpinStarterTests
    {
        [Fact]
        public void StarterShowsTheFreeSpinsAndItsContinueButtonSwitchesLayoutThenCompletes()
        {
            var scene = new SlotMachineScene(withController: false);
            var authority = scene.Root.AddComponent<EventDispatcher>();
            scene.Root.SetActive(true);
            var data = new SlotDataController();
            data.AuthorizeEventDispatcher((id, parameters) => { }, null);
            data.Setup(false, (checker, value) => { }, authority);
            var freeSpins = data.GetFreeSpinDataClone;
            freeSpins.freeSpinTotalCount = 10;
            data.ApplyFreeSpinData(freeSpins, authority);

            var panelObject = new GameObject("FreeSpinStarter");
            panelObject.SetActive(false);
            var panel = panelObject.AddComponent<FreeSpinStarterPopOutPanel>();
            SlotMachineScene.Fill(panel, panelObject.transform);
            var countText = new GameObject("Count").AddComponent<Text>();
            var continueButton = new GameObject("Continue").AddComponent<Button>();
            SlotMachineScene.Set(panel, "freeSpinCounText", countText);
            SlotMachineScene.Set(panel, "continueButton", continueButton);
            SlotMachineScene.Set(panel, "buttonEnableDelay", 0.5f);

            var popOuts = new PopOutController();
            SlotMachineScene.Set(popOuts, "popOutPropertieses", new[]
            {
                new PopOutController.PopOutProperties { popOutType = PopOutController.PopOutType.FreeSpinStarter, popOutBase = panel }
            });
            popOuts.AuthorizeEventDispatcher((id, parameters) => { }, null);
            var flow = new List<string>();
            popOuts.Setup(authority, (type, blank) => flow.Add("hided " + type), () => flow.Add("all completed"));
            popOuts.RegisterCallback(PopOutController.PopOutType.FreeSpinStarter, parameters => flow.Add("switch layout"), () => flow.Add("revealed"));

            popOuts.TriggerPopOut(PopOutController.PopOutType.FreeSpinStarter, data);
            EngineLoop.Run(5);
            bool interactableEarly = continueButton.interactable;
            EngineLoop.Run(60);
            continueButton.onClick.Invoke();
            EngineLoop.Run(5);

            Assert.Equal(data.remainingFreeSpinCount.ToString(), countText.text);
            Assert.False(interactableEarly);
            Assert.Equal(new[] { "switch layout", "hided FreeSpinStarter", "all completed", "revealed" }, flow);
            Assert.False(panelObject.activeSelf);
            Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
        }
    }
}
