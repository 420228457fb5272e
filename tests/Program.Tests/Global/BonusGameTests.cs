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

        /// <summary>The server deals the room's session a bonus; the spin manager's next move shows the bonus pop-up, whose button enters the game.</summary>
        static (long bonus, double balance) EnterBonus(ClassicSlotScene scene, PopUpManagerV1 popUp)
        {
            SimpleJSON.JSONNode spin = scene.SpinUntil(2); // three bonus symbols: the server holds the bonus
            scene.Spin.currentMode = 2;
            scene.Spin.slotdata.bonusAmount = spin["BonusAmount"].AsInt;
            scene.Spin.StartCoroutine(scene.Spin.CheckNextMove());
            EngineLoop.Run(60 * 6);
            Assert.True(scene.Spin.enterBonusMode);
            Click(popUp.popUpBonusButton);
            EngineLoop.Run(60 * 3);
            return (spin["BonusAmount"].AsLong, spin["TotalCoins"].AsDouble);
        }

        /// <summary>The classic room's objects with its bonus game and the pop-ups (sound through SM_AudioManager, as before Unity 5.5).</summary>
        static (ClassicSlotScene, PopUpManagerV1, T) Room<T>(string gameId) where T : SM_BaseBonusManager
        {
            var scene = new ClassicSlotScene(gameId).Room<ReelSpinManager, SlotMachineP032, Room3200AudioManager>();
            scene.Add<SM_AudioManager>("SlotAudio");
            return (scene, scene.Add<PopUpManagerV1>("PopUp"), scene.Add<T>("BonusGame"));
        }

        /// <summary>The shared path of SM_BaseBonusManager, through room 3200's pick game: the pick shows the server's bonus, which is paid.</summary>
        [Fact]
        public void ThePickShowsTheServersBonusWhichIsPaidAndTheBonusCloses()
        {
            var (scene, popUp, bonus) = Room<Room3200BonusGame>("3200");
            using var _ = scene;
            bonus.selectableObj = Enumerable.Range(0, 5).Select(i =>
            {
                GameObject stone = ClassicSlotScene.Child("Stone" + i, bonus.gameObject);
                stone.AddComponent<Button>();
                stone.AddComponent<Animator>();
                ClassicSlotScene.Child("Amount", stone).AddComponent<tk2dTextMesh>();
                return stone;
            }).ToArray();
            scene.Start();

            var (bonusAmount, balance) = EnterBonus(scene, popUp);
            bonus.selectableObj[2].GetComponent<Button>().onClick.Invoke();
            EngineLoop.Run(60);
            Assert.Equal(bonusAmount.ToString("###,###,###,##0"), bonus.selectableText[2].text);

            try { TestKit.Pump(() => scene.Spin.exitBonusMode, 15000); } // the others revealed, the bonus collected
            finally { Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions)); }
            Assert.Equal(balance, scene.GameManager.loginData.coinBalance); // the bonus credited in the spin that drew it: the Bonus call gives back the same balance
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
    

        /// <summary>Room 100's gifts: the server's bonus spread over four picks that add up to it, the two left show other amounts.</summary>
        [Fact]
        public void FourGiftsSpreadTheServersBonusAndAddUpToIt()
        {
            var (scene, popUp, bonus) = Room<SM_Room100BonusManager>("100");
            using var _ = scene;
            bonus.giftContent = Enumerable.Range(0, 6).Select(i => ClassicSlotScene.Child("Gift" + i, bonus.gameObject, true)).ToArray();
            bonus.giftAmountContent = Enumerable.Range(0, 6).Select(i => ClassicSlotScene.Child("GiftAmount" + i, bonus.gameObject, true)).ToArray();
            scene.Start();
            var (bonusAmount, balance) = EnterBonus(scene, popUp);
            Assert.True(bonus.bonusMode.activeSelf);

            long sum = 0;
            foreach (int gift in new[] { 5, 0, 3, 1 })
            {
                Click(bonus.giftContent[gift]);
                Click(bonus.giftContent[gift]); // a gift opens once
                EngineLoop.Run(60 * 4);
                Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
                sum += long.Parse(bonus.giftAmountContent[gift].GetComponent<EasyFontTextMesh>().Text.Replace(",", ""));
                Assert.Equal(sum.ToString("###,###,###,##0"), bonus.bonusWinAmountTxt.GetComponent<EasyFontTextMesh>().Text);
            }
            Assert.Equal(bonusAmount, sum);
            Assert.True(bonus.giftAmountContent[2].activeSelf && bonus.giftAmountContent[4].activeSelf); // the others shown

            TestKit.Pump(() => scene.Spin.exitBonusMode, 15000);
            Assert.Equal(balance, scene.GameManager.loginData.coinBalance); // the bonus credited in the spin that drew it: the Bonus call gives back the same balance
            Click(popUp.popUpBonusButton);
            EngineLoop.Run(60 * 2);
            Assert.False(bonus.bonusMode.activeSelf);
            Assert.True(scene.Exceptions.Count == 0, string.Join("\n", scene.Exceptions));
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
