/*
 * Clicks Toggle components through ExecuteEvents, then checks that SingleActiveToggleGroup reports
 * each newly chosen index once, leaves exactly one toggle on and makes the chosen one
 * non-interactable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ValbeTia.Utils.UI;
using Xunit;

namespace Program.Tests.Engine
{
    [Collection("Engine")]
    public class ToggleClickTests
    {
        [Fact]
        public void ClickOnAToggleReachesSingleActiveToggleGroupWhichKeepsOneOn()
        {
            EngineLoop.Reset();
            var toggles = new List<Toggle>();
            for (int i = 0; i < 3; i++) toggles.Add(new GameObject("Tab" + i).AddComponent<Toggle>());
            var group = new GameObject("Tabs").AddComponent<SingleActiveToggleGroup>();
            group.Setup(toggles);
            var chosen = new List<int>();
            group.RegisterCallback(chosen.Add);
            // A new PointerEventData's button is Left, which the Toggle's click handler requires.
            var click = new PointerEventData(EventSystem.current);

            ExecuteEvents.Execute(toggles[1].gameObject, click, ExecuteEvents.pointerClickHandler);
            ExecuteEvents.Execute(toggles[2].gameObject, click, ExecuteEvents.pointerClickHandler);
            // A second click on the chosen tab: that toggle is not interactable by then, so
            // InternalToggle returns early and no third index is reported.
            ExecuteEvents.Execute(toggles[2].gameObject, click, ExecuteEvents.pointerClickHandler);

            Assert.Equal(new[] { 1, 2 }, chosen);
            Assert.Equal(new[] { false, false, true }, toggles.ConvertAll(t => t.isOn));
            Assert.False(toggles[2].interactable);
        }
    }
}
