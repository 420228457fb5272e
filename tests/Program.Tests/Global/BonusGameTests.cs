using System.Linq;
using Integrate;
using Program.Tests.SlotCore;
using SimpleJSON;
using UnityEngine;
using UnityEngine.EventSystems;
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

        /// <summary>The room on the seed whose first spin draws the bonus game: three bonus symbols, the server holding the bonus (mode 2), or four and more where the room has the jackpot pick (3).</summary>
        static RoomScene BonusRoom(System.Type root, int mode = 2) => new RoomScene(root, ClassicSpinTests.Seed(root, spin => (int)spin["CurrentMode"] == mode));

        /// <summary>The player spins; the spin's bonus result shows the bonus pop-up, whose button enters the game. The spin's reply.</summary>
        static JSONNode EnterBonus(RoomScene room, out PopUpManagerV1 popUp, int mode = 2)
        {
            room.Open();
            popUp = Object.FindObjectOfType<PopUpManagerV1>(true);
            Spin(room);
            TestKit.Pump(() => room.NoFault() && room.Spin.enterBonusMode, 20000);
            Assert.Equal(mode, room.Replies[0]["CurrentMode"].AsInt);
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

        /// <summary>Room 204's muses (three, as its code counts them): picks lift their curtains until one is lifted five times; that muse's end animation,
        /// which its animator's trigger "show" plays, collects the server's bonus; the pop-up's button leaves the game and the spin button comes back.</summary>
        [Fact]
        public void TheMusesPlayToTheirEndAndTheSpinButtonComesBack()
        {
            using var room = BonusRoom(typeof(SlotRoom204Muse));
            var bonus = Object.FindObjectOfType<SM_Room204BonusManager>(true);
            var show = new RuntimeAnimatorController { animationClips = new[] { TableArcade.SceneKit.Clip("MuseShow", 1f, ("NotifyEndAnimation", 1f)) }, triggers = { ["show"] = "MuseShow" } };
            (bonus.muses.muses, bonus.muses.museAnimators) = (bonus.muses.muses.Take(3).ToArray(), bonus.muses.museAnimators.Take(3).ToArray());
            foreach (GameObject muse in bonus.muses.museAnimators)
            {
                muse.GetComponent<Animator>().runtimeAnimatorController = show;
                muse.AddComponent<MuseEndAnimation>().bonusManager = bonus;
            }
            long bonusAmount = EnterBonus(room, out PopUpManagerV1 popUp)["BonusAmount"].AsLong;
            Assert.True(bonus.bonusMode.activeSelf);

            for (int pick = 0; pick < 15 && !bonus.muses.hasWon; pick++)
            {
                Click(bonus.pickButton.gameObject);
                EngineLoop.Run(60 * 2);
            }
            TestKit.Pump(() => room.NoFault() && room.Spin.exitBonusMode, 15000); // the muse shown, the bonus collected
            Assert.Equal(bonusAmount, room.Spin.slotdata.totalWin);
            Click(popUp.popUpBonusButton);
            TestKit.Pump(() => room.NoFault() && room.Play.slotMachineStartButton.activeInHierarchy, 15000);
            Assert.False(bonus.bonusMode.activeSelf);
            Assert.Equal(room.Server.Accounts.Login(room.Player).Balance, AdaptiveGameManager.Instance.loginData.coinBalance);
        }

        /// <summary>Room 201's lucky angler, on the pop-up's button: its earnings text, which it finds by its tag, counts from 0 as the fishes swim in.</summary>
        [Fact]
        public void TheLuckyAnglerOpensWithItsEarningsAtNoneAndFishesSwimIn()
        {
            using var room = BonusRoom(typeof(SlotRoom201LuckyAngler));
            var bonus = Object.FindObjectOfType<SM_Room201BonusManager>(true);
            EnterBonus(room, out PopUpManagerV1 _);
            Assert.True(room.NoFault());
            Assert.True(bonus.bonusMode.activeSelf);
            Assert.Equal("0", GameObject.FindGameObjectWithTag("Bonus/AmountEarned").GetComponent<EasyFontTextMesh>().Text);
            Assert.True(bonus.config.fishSwimmingArea.childCount > 0);
        }

        /// <summary>Room 301's pick: the tornado goes to the animal picked and sweeps the animals it reaches (its trigger over theirs);
        /// at the end the animals left show an amount each, the swept ones none.</summary>
        [Fact]
        public void TheTornadoSweepsTheAnimalsItReachesAndTheyShowNoAmount()
        {
            using var room = BonusRoom(typeof(SlotRoom301TornadoFarmEscape));
            var bonus = Object.FindObjectOfType<SM_Room301BonusManager>(true);
            GameObject tornado = bonus.GetComponentInChildren<SphereCollider>(true).gameObject; // the prefab's tornado: a kinematic body, its sphere a trigger
            tornado.tag = "Collider";
            tornado.GetComponent<SphereCollider>().isTrigger = true;
            tornado.AddComponent<Rigidbody>().isKinematic = true;
            BonusRoom301[] animals = bonus.GetComponentsInChildren<BonusRoom301>(true);
            for (int i = 0; i < animals.Length; i++) // each animal with its collider in a holder of its own, on a grid, its amountTxt beside it
            {
                Transform holder = RoomScene.Child(animals[i].transform.parent, "holder" + i).transform;
                holder.localPosition = new Vector3(2f * (i % 4) - 3f, 2f * (i / 4) - 2f, 0f);
                animals[i].transform.SetParent(holder, false);
                animals[i].gameObject.AddComponent<BoxCollider>();
                RoomScene.Child(holder, "amountTxt").AddComponent<EasyFontTextMesh>();
            }
            EnterBonus(room, out PopUpManagerV1 _);
            Assert.True(bonus.bonusMode.activeSelf);

            BonusRoom301[] picked = { animals[0], animals[animals.Length - 1] };
            foreach (BonusRoom301 pick in picked) // the game's two picks
            {
                Click(pick.gameObject);
                EngineLoop.Run(60 * 9); // the tornado there, the sweep, the amount counted
                Assert.True(room.NoFault());
                Assert.True(pick.isGone);
            }
            Assert.All(animals, animal => Assert.Equal(picked.Contains(animal), animal.isGone)); // those it reached on the way are left
            Assert.All(animals, animal => Assert.Equal(!animal.isGone, animal.transform.parent.Find("amountTxt").gameObject.activeSelf));
            Assert.Equal(Vector3.zero, picked[0].transform.localScale);
        }

        /// <summary>Room 100's jackpot game (mode 3): the bonus game opens, a gift asks the Jackpot call, the jackpot exit counts the server's
        /// jackpot, credited as the server credits it; its button closes the game, and the next spin is a plain one.</summary>
        [Fact]
        public void AGiftInTheJackpotGameWinsTheServersJackpot()
        {
            using var room = BonusRoom(typeof(SlotRoom100SantaSurprise), 3);
            var sounds = RoomScene.Child(room.Root.transform.parent, "SoundBox").AddComponent<SoundBox>(); // the lobby's sounds, kept
            SlotUI.SlotMachineScene.Fill(sounds, sounds.transform);
            sounds.jackpotPanelSfx.jackpotDangSfx = AudioClip.Create("jackpotDangSfx", 4410, 1, 44100, false); // its jackpot panel's clips
            sounds.jackpotPanelSfx.jackpotCoinLoop = AudioClip.Create("jackpotCoinLoop", 4410, 1, 44100, false);
            var bonus = Object.FindObjectOfType<SM_Room100BonusManager>(true);
            var jackpot = Object.FindObjectOfType<SM_JackpotManager>(true);
            EnterBonus(room, out PopUpManagerV1 _, 3);
            Assert.True(bonus.bonusMode.activeSelf);
            double before = room.Server.Accounts.Login(room.Player).Balance;

            Click(bonus.giftContent[2]);
            TestKit.Pump(() => room.NoFault() && room.Spin.currentMode == SlotMachineCore.GameMode.NORMAL, 15000); // the Jackpot call answered: the game over
            EngineLoop.Run(60 * 3);
            Assert.True(room.NoFault());
            long won = (long)(room.Server.Accounts.Login(room.Player).Balance - before);
            Assert.True(won > 0);
            Assert.Equal(won, room.Spin.slotdata.totalWin);
            Assert.Equal(room.Server.Accounts.Login(room.Player).Balance, AdaptiveGameManager.Instance.loginData.coinBalance);
            Assert.Equal(Vector3.one, jackpot.exitJackpotPopUp[3].transform.localScale); // the jackpot exit shown

            Click(jackpot.exitJackpotButton.gameObject);
            Assert.Equal(won.ToString("###,###,###,##0"), jackpot.exitJackpotPopUp[3].GetComponent<EasyFontTextMesh>().Text);
            EngineLoop.Run(60 * 2);
            Assert.True(room.NoFault());
            Assert.False(bonus.bonusMode.activeSelf);
            Assert.Equal(Vector3.zero, jackpot.exitJackpotPopUp[3].transform.localScale);

            Spin(room);
            TestKit.Pump(() => room.NoFault() && room.Replies.Count > 1 && !room.Spin.inSpinning && !room.Spin.inChecking, 20000);
            Assert.Equal(0, room.Replies[1]["CurrentMode"].AsInt);
            Assert.Equal(room.Server.Accounts.Login(room.Player).Balance, AdaptiveGameManager.Instance.loginData.coinBalance);
        }

        /// <summary>Room 3500's pick, on the pop-up's button: a symbol's button shows the server's bonus as its amount × the multiplier of the reels
        /// holding a bonus symbol (10, 5, 3), the pick counting up to that amount; the bonus credited in the spin that drew it.</summary>
        [Fact]
        public void Room3500sPickShowsTheServersBonus()
        {
            using var room = new RoomScene(typeof(SlotRoom3500Mulan), ClassicSpinTests.Seed(typeof(SlotRoom3500Mulan), spin => (int)spin["CurrentMode"] == 2
                && spin["SpinResult"].Count(reel => reel["Symbols"].Any(s => (int)s == 3)) >= 4)); // four reels or more holding the bonus symbol: 5 or 10
            var bonus = Object.FindObjectOfType<Room3500BonusGame>(true);
            room.Open();
            Spin(room);
            TestKit.Pump(() => room.NoFault() && room.Spin.enterBonusMode, 20000);
            long bonusAmount = room.Replies[0]["BonusAmount"].AsLong;
            EngineLoop.Run(60 * 3);
            Click(PopUpManager.GetInstance().gameObject); // the pop-up's button (PopUpManagerV2)
            EngineLoop.Run(60 * 3);
            Button pick = bonus.GetComponentsInChildren<Button>().First(b => b.name == bonus.buttonPrefab.name + "(Clone)"); // a symbol's, shown on a reel holding one
            ExecuteEvents.Execute(pick.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            EngineLoop.Run(60 * 7);
            Assert.True(room.NoFault());
            long amount = long.Parse(bonus.chooseAmount.text.Replace(",", ""));
            Assert.Equal(bonusAmount, amount * int.Parse(bonus.multiplyAmount.text.Replace(" x ", "")));
            Assert.Equal(bonus.chooseAmount.text, pick.transform.GetChild(1).GetComponent<Text>().text);

            TestKit.Pump(() => room.NoFault() && room.Spin.exitBonusMode, 15000);
            Assert.Equal(bonusAmount, room.Spin.slotdata.totalWin);
            Assert.Equal(room.Server.Accounts.Login(room.Player).Balance, AdaptiveGameManager.Instance.loginData.coinBalance);
        }

        /// <summary>Rooms 302 and 303's picks: a pick shows its amount and the total counts up to it with one coin sound, not one a frame.</summary>
        [Theory]
        [InlineData(typeof(SlotRoom302Shoot), typeof(SM_Room302BonusManager), "cardContent", 1.7f)]        // its amount shown after 1.2 s, counted for 1 s
        [InlineData(typeof(SlotRoom303PhantomCash), typeof(SM_Room303BonusManager), "symbolContent", 2.5f)] // after 2 s
        public void APickCountsTheTotalUpWithOneCoinSound(System.Type root, System.Type game, string picks, float halfCounted)
        {
            using var room = BonusRoom(root);
            var bonus = (SM_BaseBonusManager)Object.FindObjectOfType(game, true);
            AudioClip coin = AudioClip.Create("coinLoop", 44100, 1, 44100, false); // its clip, 1 s
            TestKit.Set(bonus, "coinLoop", coin);
            var clips = RoomScene.Child(bonus.transform, "PickClips").AddComponent<tk2dSpriteAnimation>(); // the picks' clips (room 303's symbols idle and animated)
            clips.clips = Enumerable.Range(1, 4).SelectMany(n => new[] { $"Symbol{n}Idle", $"Symbol{n}Animate" }).Select(name => new tk2dSpriteAnimationClip { name = name }).ToArray();
            foreach (GameObject pick in TestKit.Get<GameObject[]>(bonus, picks)) pick.GetComponent<tk2dSpriteAnimator>().Library = clips;
            EnterBonus(room, out PopUpManagerV1 _);
            Click(TestKit.Get<GameObject[]>(bonus, picks)[0]);
            EngineLoop.Run((int)(60 * halfCounted));
            Assert.True(room.NoFault());
            Assert.Equal(1, SoundManager.Instance.GetComponentsInChildren<AudioSource>().Count(s => s.clip == coin && s.isPlaying));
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
        /// the step reached shows that multiplier and counts up to BonusCoinsWin (the server's bonus), which is paid; continue closes it, and the spin button comes back.</summary>
        [Fact]
        public void TheGuessGameClimbsToTheServersMultiplierAndPaysItsBonus()
        {
            using var room = BonusRoom(typeof(SlotRoom700PharaohWays));
            var bonus = Object.FindObjectOfType<ValbeTia.SlotMachine.Game.Room700BonusGame>(true);
            Button Own(string name) // the game's own buttons: higher, lower, reset, continue
            {
                GameObject button = RoomScene.Child(bonus.transform, name);
                button.AddComponent<Button>().image = button.AddComponent<Image>();
                return button.GetComponent<Button>();
            }
            (bonus.btnUp, bonus.btnDown, bonus.btnReset, bonus.btnContinue) = (Own("Up"), Own("Down"), Own("Reset"), Own("Continue"));
            bonus.progressGems = Enumerable.Range(0, 13).Select(i => // the ladder's thirteen steps, a gem each with its multiplier's text
            {
                GameObject gem = Own("Gem" + i).gameObject;
                RoomScene.Child(gem.transform, "Text").AddComponent<Text>();
                return gem;
            }).ToArray();
            bonus.bonusLevelValue = new float[13];
            bonus.numbers = Enumerable.Range(0, 21).Select(i => // the scroll's numbers
            {
                GameObject number = RoomScene.Child(bonus.numberScroll.transform, "Number" + i);
                number.AddComponent<RectTransform>();
                number.AddComponent<Image>();
                return number;
            }).ToArray();
            room.Open();
            Spin(room); // three bonus symbols: the server holds the bonus, its ladder and multiplier
            TestKit.Pump(() => room.NoFault() && room.Spin.enterBonusMode, 20000);
            JSONNode spin = room.Replies[0];
            int multiplier = spin["BonusMultiplier"].AsInt;
            long bonusAmount = spin["BonusAmount"].AsLong;
            Assert.Equal(bonusAmount, spin["BonusCoinsWin"].AsLong);
            EngineLoop.Run(60 * 9);
            Assert.True(room.NoFault());
            Assert.Equal(1f, bonus.GetComponent<CanvasGroup>().alpha);
            Assert.Equal(spin["BonusScale"][12].AsInt.ToString(), bonus.progressGems[12].transform.Find("Text").GetComponent<Text>().text);

            for (int guess = 0; guess < 14; guess++) // the player guesses, higher or lower as the number allows, until the game is over
            {
                TestKit.Pump(() => room.NoFault() && (bonus.btnUp.interactable || bonus.btnDown.interactable || room.Spin.currentMode == SlotMachineCore.GameMode.NORMAL), 15000);
                if (room.Spin.currentMode == SlotMachineCore.GameMode.NORMAL) break; // the game over, its bonus collected from the server
                (bonus.btnUp.interactable ? bonus.btnUp : bonus.btnDown).onClick.Invoke();
            }
            EngineLoop.Run(60 * 7); // the multiplier reached, the bonus counted up
            Assert.True(room.NoFault());
            Assert.Equal(room.Server.Accounts.Login(room.Player).Balance, AdaptiveGameManager.Instance.loginData.coinBalance); // the bonus credited in the spin that drew it
            Assert.Equal(bonusAmount, room.Spin.slotdata.totalWin);
            Assert.Equal(0, room.Spin.currentMode);
            int step = 0; // each right guess lit a step of the ladder, up to the server's multiplier
            while (spin["BonusScale"][step].AsInt != multiplier) step++;
            Assert.All(bonus.progressGems, gem => Assert.Equal(System.Array.IndexOf(bonus.progressGems, gem) <= step, gem.GetComponent<Button>().interactable));
            Assert.Equal("x" + multiplier, bonus.bonusMultiplierValue.GetComponent<Text>().text);
            Assert.Equal(bonusAmount.ToString("###,###,###,##0"), bonus.earnedBonusAmount.GetComponent<Text>().text);

            bonus.btnContinue.onClick.Invoke();
            EngineLoop.Run(60);
            Assert.Equal(0f, bonus.GetComponent<CanvasGroup>().alpha);
            Assert.False(bonus.GetComponent<CanvasGroup>().interactable);
            TestKit.Pump(() => room.NoFault() && room.Play.slotMachineStartButton.activeInHierarchy, 10000); // the spin button back
            Assert.False(room.Spin.exitBonusMode);
            Assert.Equal(room.Server.Accounts.Login(room.Player).Balance, AdaptiveGameManager.Instance.loginData.coinBalance);
        }
    }
}
