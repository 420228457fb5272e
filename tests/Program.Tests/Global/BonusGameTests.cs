using System.Linq;
using Integrate;
using Program.Tests.SlotCore;
using SimpleJSON;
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

        /// <summary>The play bar's spin, once it shows.</summary>
        static void Spin(RoomScene room)
        {
            TestKit.Pump(() => room.NoFault() && room.Play.slotMachineStartButton.activeInHierarchy, 20000);
            Click(room.Play.slotMachineStartButton);
        }

        /// <summary>The room on the seed whose first spin draws three bonus symbols: the server holds the bonus.</summary>
        static RoomScene BonusRoom(System.Type root) => new RoomScene(root, ClassicSpinTests.Seed(root, spin => (int)spin["CurrentMode"] == 2));

        /// <summary>The player spins; the spin's bonus result shows the bonus pop-up, whose button enters the game. The spin's reply.</summary>
        static JSONNode EnterBonus(RoomScene room, out PopUpManagerV1 popUp)
        {
            room.Open();
            popUp = Object.FindObjectOfType<PopUpManagerV1>(true);
            Spin(room);
            TestKit.Pump(() => room.NoFault() && room.Spin.enterBonusMode, 20000);
            Assert.Equal(2, room.Replies[0]["CurrentMode"].AsInt);
            EngineLoop.Run(60 * 3);
            Click(popUp.popUpBonusButton);
            EngineLoop.Run(60 * 3);
            return room.Replies[0];
        }

        /// <summary>Room 100's gifts: the server's bonus spread over four picks that add up to it, the two left show other amounts.</summary>
        [Fact]
        public void FourGiftsSpreadTheServersBonusAndAddUpToIt()
        {
            using var room = BonusRoom(typeof(SlotRoom100SantaSurprise));
            var sounds = RoomScene.Child(room.Root.transform.parent, "SoundBox").AddComponent<SoundBox>(); // the lobby's sounds, kept
            SlotUI.SlotMachineScene.Fill(sounds, sounds.transform);
            var bonus = Object.FindObjectOfType<SM_Room100BonusManager>(true);
            long bonusAmount = EnterBonus(room, out PopUpManagerV1 popUp)["BonusAmount"].AsLong;
            Assert.True(bonus.bonusMode.activeSelf);

            long sum = 0;
            foreach (int gift in new[] { 5, 0, 3, 1 })
            {
                Click(bonus.giftContent[gift]);
                Click(bonus.giftContent[gift]); // a gift opens once
                EngineLoop.Run(60 * 4);
                Assert.True(room.NoFault());
                sum += long.Parse(bonus.giftAmountContent[gift].GetComponent<EasyFontTextMesh>().Text.Replace(",", ""));
                Assert.Equal(sum.ToString("###,###,###,##0"), bonus.bonusWinAmountTxt.GetComponent<EasyFontTextMesh>().Text);
            }
            Assert.Equal(bonusAmount, sum);
            Assert.True(bonus.giftAmountContent[2].activeSelf && bonus.giftAmountContent[4].activeSelf); // the others shown

            TestKit.Pump(() => room.NoFault() && room.Spin.exitBonusMode, 15000);
            Assert.Equal(room.Server.Accounts.Login(room.Player).Balance, AdaptiveGameManager.Instance.loginData.coinBalance); // the bonus credited in the spin that drew it
            Click(popUp.popUpBonusButton);
            EngineLoop.Run(60 * 2);
            Assert.False(bonus.bonusMode.activeSelf);
            Assert.True(room.NoFault());
        }
    

        /// <summary>The spread the bonus families use (SM_Room101 to 303): the shares add up to the server's total.</summary>
        [Theory]
        [InlineData(1000, 4)]
        [InlineData(37, 5)]     // less than the ratios: the last pick takes it all
        [InlineData(123457, 3)]
        public void TheBonusSharesAddUpToTheTotal(int total, int portions)
        {
            EngineLoop.Reset();
            var holder = new GameObject("BonusGame");
            holder.SetActive(false);
            SM_BaseBonusManager bonus = holder.AddComponent<SM_Room101BonusManager>();
            for (int seed = 0; seed < 20; seed++)
            {
                Random.InitState(seed);
                int[] shares = bonus.GetDistributedBonusArray(total, portions);
                Assert.Equal(portions, shares.Length);
                Assert.All(shares, share => Assert.True(share >= 0));
                Assert.Equal(total, shares.Sum());

                int[] tens = bonus.GetDistributedBonusArray(total, portions, true);
                Assert.All(tens, share => Assert.Equal(0, share % 10));
                Assert.Equal(total - total % 10, tens.Sum());
            }
        }

        /// <summary>Room 700's guess game (BaseBonusGameV2): each right guess climbs the server's BonusScale to its BonusMultiplier,
        /// the step reached shows that multiplier and counts up to BonusCoinsWin (the server's bonus), which is paid; continue closes it.</summary>
        [Fact]
        public void TheGuessGameClimbsToTheServersMultiplierAndPaysItsBonus()
        {
            var scene = new ClassicSlotScene("700").Room<IntrepidSpinManager, SlotRoom700PharaohWays, GameAudioManager>();
            using var _ = scene;
            scene.Add<SM_AudioManager>("SlotAudio");
            scene.Machine.initialSymbolsPresenter = scene.Machine.gameObject.AddComponent<InitialSymbolsPresenter>();
            var spin700 = (IntrepidSpinManager)scene.Spin;
            GameObject reels = ClassicSlotScene.Child("Reels", scene.Root); // the login shows its last result on them; no spin turns them here
            var symbols = ClassicSlotScene.Child("Symbols", scene.Root).AddComponent<tk2dSpriteCollectionData>();
            symbols.spriteDefinitions = new[] { new tk2dSpriteDefinition { name = "101" } };
            spin700.slotReelsObject = Enumerable.Range(0, scene.Machine.Cols()).Select(c =>
            {
                GameObject reel = ClassicSlotScene.Child("Reel" + c, reels);
                reel.AddComponent<IntrepidReelManager>().slotReels = Enumerable.Range(0, scene.Machine.Rows() + 1).Select(r =>
                {
                    GameObject icon = ClassicSlotScene.Child("Icon" + r, reel);
                    (icon.GetComponent<tk2dSprite>() ?? icon.AddComponent<tk2dSprite>()).SetSprite(symbols, 0);
                    icon.AddComponent<tk2dSpriteAnimator>();
                    icon.AddComponent<SlotIconManager>();
                    return icon;
                }).ToArray();
                return reel;
            }).ToArray();
            ClassicSlotScene.Fill(scene.Machine.gameObject.AddComponent<IntrepidLineManager>(), scene.Machine.transform);
            var bonus = scene.Add<ValbeTia.SlotMachine.Game.Room700BonusGame>("BonusGame");
            bonus.gameObject.AddComponent<CanvasGroup>();
            spin700.bonusGame = bonus;
            foreach (Button button in new[] { bonus.btnUp, bonus.btnDown, bonus.btnContinue })
                button.image = button.gameObject.AddComponent<Image>();
            GameObject Kit(string name, GameObject parent) => ClassicSlotScene.Child(name, parent, true);
            foreach (GameObject text in new[] { bonus.txtTotalBetAmount, bonus.bonusMultiplierValue, bonus.earnedBonusAmount })
                text.AddComponent<Text>();
            bonus.numbers = Enumerable.Range(0, 21).Select(i => Kit("Number" + i, bonus.numberScroll)).ToArray();
            bonus.progressGems = Enumerable.Range(0, 13).Select(i =>
            {
                GameObject gem = Kit("Gem" + i, bonus.gameObject);
                gem.AddComponent<Button>();
                Kit("Text", gem).AddComponent<Text>();
                return gem;
            }).ToArray();
            bonus.bonusLevelValue = new float[13];
            foreach (ParticleSystem effect in new[] { bonus.imbueEffectGreen, bonus.imbueEffectPurple, bonus.imbueEffectRed })
                effect.gameObject.AddComponent<RectTransform>();
            var locale = bonus.locale;
            locale.imageProgressStone = locale.imageGameTitle = locale.imageContinue = locale.imageContinueClicked = locale.imageYouWin = new Sprite[2];
            locale.btnContinue.image = locale.btnContinue.gameObject.AddComponent<Image>();
            scene.Start();

            SimpleJSON.JSONNode spin = scene.SpinUntil(2); // three bonus symbols: the server holds the bonus, its ladder and multiplier
            int multiplier = spin["BonusMultiplier"].AsInt;
            long bonusAmount = spin["BonusAmount"].AsLong, balance = spin["TotalCoins"].AsLong;
            Assert.Equal(bonusAmount, spin["BonusCoinsWin"].AsLong);
            scene.Spin.currentMode = 2;
            scene.Spin.slotdata.bonusAmount = (int)bonusAmount;
            spin700.ProcessLoginLastResult(spin.ToString()); // the room's hook that keeps the reply's bonus data (the reels not turned here)
            scene.Spin.StartCoroutine(scene.Spin.CheckNextMove());
            EngineLoop.Run(60 * 9);
            Assert.True(scene.Spin.enterBonusMode);
            Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
            Assert.Equal(1f, bonus.GetComponent<CanvasGroup>().alpha);
            Assert.Equal(spin["BonusScale"][12].AsInt.ToString(), bonus.progressGems[12].transform.Find("Text").GetComponent<Text>().text);

            for (int guess = 0; guess < 14; guess++) // the player guesses, higher or lower as the number allows, until the game is over
            {
                TestKit.Pump(() => bonus.btnUp.interactable || bonus.btnDown.interactable || scene.Spin.exitBonusMode, 15000);
                if (scene.Spin.exitBonusMode) break;
                (bonus.btnUp.interactable ? bonus.btnUp : bonus.btnDown).onClick.Invoke();
            }
            Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
            Assert.Equal(balance, scene.GameManager.loginData.coinBalance); // the bonus credited in the spin that drew it: the Bonus call gives back the same balance
            Assert.Equal(bonusAmount, scene.Spin.slotdata.totalWin);
            Assert.Equal(0, scene.Spin.currentMode);
            EngineLoop.Run(60 * 7); // the multiplier reached, the bonus counted up
            int step = 0; // each right guess lit a step of the ladder, up to the server's multiplier
            while (spin["BonusScale"][step].AsInt != multiplier) step++;
            Assert.All(bonus.progressGems, gem => Assert.Equal(System.Array.IndexOf(bonus.progressGems, gem) <= step, gem.GetComponent<Button>().interactable));
            Assert.Equal("x" + multiplier, bonus.bonusMultiplierValue.GetComponent<Text>().text);
            Assert.Equal(bonusAmount.ToString("###,###,###,##0"), bonus.earnedBonusAmount.GetComponent<Text>().text);

            bonus.btnContinue.onClick.Invoke();
            EngineLoop.Run(60);
            Assert.Equal(0f, bonus.GetComponent<CanvasGroup>().alpha);
            Assert.False(bonus.GetComponent<CanvasGroup>().interactable);
            Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
        }
    }
}
