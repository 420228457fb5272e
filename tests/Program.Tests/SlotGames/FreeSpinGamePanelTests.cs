/*
 * Drives a FreeSpinGamePanel built entirely in code through one pick-a-stone round, then through a
 * second round after the panel is shown again. The Image helper makes each visual part a child
 * carrying a UI Image, whose colour and size the panel changes. The containers for the panel and
 * its before and after states are bare GameObjects. The test steps the engine loop frame by frame
 * and then checks active flags, alphas and a size, not events.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.FreeSpinGamePanel;
using Xunit;

namespace Program.Tests.SlotGames
{
    [Collection("Engine")]
    public class FreeSpinGamePanelTests
    {
        /// <summary>
        /// Adding an Image also gives the object a RectTransform, which the congratulation size
        /// check later reads.
        /// </summary>
        static GameObject Image(string name, Transform parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            go.AddComponent<Image>();
            return go;
        }

        [Fact]
        public void PickingAStoneRevealsItAndShowsTheFreeSpinsWonOnce()
        {
            EngineLoop.Reset();
            var root = new GameObject("FreeSpinGame");
            // The root stays inactive while the component and its fields are set, so Unity holds
            // the panel's Awake and OnEnable until SetActive(true) below, when every field is
            // filled.
            root.SetActive(false);
            var panel = root.AddComponent<FreeSpinGamePanel>();
            var t = root.transform;
            panel.freeSpinGamePanelObject = new GameObject("Panel");
            panel.beforePick = new GameObject("BeforePick");
            panel.afterPick = new GameObject("AfterPick");
            panel.yetiEnter = Image("YetiEnter", t);
            panel.yetiWin = Image("YetiWin", t);
            panel.freeSpinTxtImg = Image("FreeSpinTxt", t);
            panel.bonusTxtImg = Image("BonusTxt", t);
            panel.descriptionImgTxt = Image("Description", t);
            panel.Stone1 = Image("Stone1", t); panel.Stone1Img = Image("Stone1Img", t);
            panel.Stone2 = Image("Stone2", t); panel.Stone2Img = Image("Stone2Img", t);
            panel.Stone3 = Image("Stone3", t); panel.Stone3Img = Image("Stone3Img", t);
            panel.congratzImg = Image("Congratz", t);
            panel.youWinImg = Image("YouWin", t);
            panel.amountFreeSpinImg = Image("AmountFreeSpin", t);
            root.SetActive(true);
            // Two frames let the panel's start-up run before the before-pick state is checked.
            EngineLoop.Run(2);

            Assert.True(panel.beforePick.activeSelf);
            Assert.Equal(0f, panel.amountFreeSpinImg.GetComponent<Image>().color.a);

            panel.StonePick2();
            panel.StonePick3(); // a second pick is not taken
            // 300 frames give the reveal and fade-ins time to reach their end values.
            EngineLoop.Run(60 * 5);

            Assert.False(panel.Stone2.activeSelf);
            Assert.True(panel.Stone3.activeSelf);
            Assert.False(panel.beforePick.activeSelf);
            Assert.True(panel.afterPick.activeSelf);
            Assert.True(panel.congratzImg.activeSelf);
            Assert.Equal(311f, panel.congratzImg.GetComponent<RectTransform>().sizeDelta.y, 1);
            Assert.Equal(1f, panel.youWinImg.GetComponent<Image>().color.a, 2);
            Assert.Equal(1f, panel.amountFreeSpinImg.GetComponent<Image>().color.a, 2);

            panel.ShowFreeSpinGamePopUp(); // the next free-spin game shows the panel again: fresh stones that take a pick
            Assert.True(panel.beforePick.activeSelf && panel.Stone2.activeSelf);
            // StonePick handles the first stone, so Stone1 is the one hidden after this reveal.
            panel.StonePick();
            EngineLoop.Run(60 * 5);
            Assert.False(panel.Stone1.activeSelf);
            Assert.True(panel.afterPick.activeSelf);
        }
    }
}
