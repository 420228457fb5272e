using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;
using Xunit;

namespace Program.Tests.Global
{
    [Collection("Engine")]
    public class BonusGameTests
    {
        static void Click(GameObject button) => button.GetComponent<tk2dUIItem>().SimulateClick();

        /// <summary>The shared path of SM_BaseBonusManager, through room 3200's pick game: the pick shows the server's bonus, which is paid.</summary>
        [Fact]
        public void ThePickShowsTheServersBonusWhichIsPaidAndTheBonusCloses()
        {
            using var scene = new ClassicSlotScene("3200").Room<ReelSpinManager, SlotMachineP032, Room3200AudioManager>();
            scene.Add<SM_AudioManager>("SlotAudio"); // the classic sounds (the play bar's pop-ups before Unity 5.5)
            var popUp = scene.Add<PopUpManagerV1>("PopUp");
            var bonus = scene.Add<Room3200BonusGame>("BonusGame");
            bonus.selectableObj = Enumerable.Range(0, 5).Select(i =>
            {
                GameObject stone = ClassicSlotScene.Child("Stone" + i, bonus.gameObject);
                stone.AddComponent<Button>();
                stone.AddComponent<Animator>();
                ClassicSlotScene.Child("Amount", stone).AddComponent<tk2dTextMesh>();
                return stone;
            }).ToArray();
            scene.Start();

            SimpleJSON.JSONNode spin = scene.SpinUntil(2); // three bonus symbols: the server holds the bonus
            long bonusAmount = spin["BonusAmount"].AsLong;
            double balance = spin["TotalCoins"].AsDouble;
            scene.Spin.currentMode = 2;
            scene.Spin.slotdata.bonusAmount = (int)bonusAmount;
            scene.Spin.StartCoroutine(scene.Spin.CheckNextMove()); // the spin manager's next move after that spin
            EngineLoop.Run(60 * 6);
            Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
            Assert.True(scene.Spin.enterBonusMode);

            Click(popUp.popUpBonusButton); // the bonus pop-up's button enters the game
            EngineLoop.Run(60 * 3);
            bonus.selectableObj[2].GetComponent<Button>().onClick.Invoke();
            EngineLoop.Run(60);
            Assert.Equal(bonusAmount.ToString("###,###,###,##0"), bonus.selectableText[2].text);

            try { GameServer.Loopback.Pump(() => scene.Spin.exitBonusMode, 15000); } // the others revealed, the bonus collected
            finally { Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions)); }
            Assert.Equal(balance + bonusAmount, scene.GameManager.loginData.coinBalance);
            Assert.Equal(bonusAmount, scene.Spin.slotdata.totalWin);
            Assert.Equal(0, scene.Spin.currentMode);
            EngineLoop.Run(60 * 2);
            Assert.Equal(bonusAmount.ToString("###,###,###,##0"), popUp.textBonus.GetComponent<EasyFontTextMesh>().Text);

            Click(popUp.popUpBonusButton); // the collect pop-up closes the bonus
            EngineLoop.Run(60 * 2);
            Assert.False(scene.Spin.exitBonusMode);
            Assert.Equal(0, scene.Spin.slotdata.bonusAmount);
            Assert.Equal(-500f, bonus.transform.localPosition.x);
            Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
        }
    }
}
