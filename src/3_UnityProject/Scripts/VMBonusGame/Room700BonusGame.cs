/*
 * Runs a higher-or-lower guessing bonus round on a Unity canvas: the player presses up or down to
 * bet on whether the next digit from 1 to 9 is higher or lower than the shown one, and a scrolling
 * strip of digit sprites reveals it. The nested engine decides every outcome; the view calls
 * Submit, refills the strip with the new digit, scrolls it with LeanTween, and on completion
 * lights the next progress gem or ends the round. The multiplier list comes in through
 * SetBonusData and the bet through SetTotalBetAmount, OnEnter resets the round and starts the
 * first scroll after its fade-in, and OnExit fades out and hands control back to the reel spin
 * manager. The isProcessing and isInitialRun flags are shared between the click handler and the
 * tween callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;
namespace ValbeTia.SlotMachine.Game
{
    /// <summary>
    /// Every fade and the hidden start state go through the CanvasGroup on this same object, so
    /// that component must be present.
    /// </summary>
    public class Room700BonusGame : BaseBonusGameV2, ILanguageManager
    {
        /// <summary>
        /// Created once in Awake and re-initialised by SetBonusData and by every ResetGame; holds
        /// the current digit, move count and game-over state that the view reads after each scroll.
        /// </summary>
        private GuessNumberGameEngine gameEngine;

        [Header("Labels")]
        public GameObject txtRandomNumber;
        public GameObject txtPreviousNumber;
        /// <summary>
        /// Captured in Awake before any tween moves the badge, so each guess can slide the
        /// previous-number badge from slot 1 back to its layout position.
        /// </summary>
        private Vector3 previousNumDefaultPosition;
        public Text txtGameStatus;
        public Text txtTotalBetAmountForGame;
        public GameObject txtTotalBetAmount;

        [Header("Components")]
        public Button btnUp;
        public Button btnDown;
        public Button btnReset;
        public Slider progress;
        public ParticleSystem imbueEffectGreen;
        public ParticleSystem imbueEffectPurple;
        public ParticleSystem imbueEffectRed;
        public GameObject glowEffect;

        [Header("Game Management")]
        public GameObject numberScroll;
        public LeanTweenType scrollTweenEase;
        [Header("Component")]
        public float hidePositionX = -763;
        public float scrollStartPosition;
        public float scrollEndPosition;

        /// <summary>
        /// Slots 0 to 2 are overwritten with the last three digits after each scroll, slots from 3
        /// up get random filler digits, and slot 18 gets the real digit, so the array needs at
        /// least 19 entries.
        /// </summary>
        public GameObject[] numbers;
        public GameObject[] progressGems;
        public NumberSprite numberSprite;
        /// <summary>
        /// Indexed by the engine's currentClick in SetProgress, so it needs a fill value for each
        /// step from 0 up to the highest click reached.
        /// </summary>
        public float[] bonusLevelValue;
        public GameObject levelingMaskImage;

        [Header("Sound")]
        public Sound sound;

        public Button btnContinue;
        public float btnContinueHidePositionY;
        public float btnContinueShowPositionY;

        public GameObject gamePart;
        public GameObject gameOverPart;
        public GameObject bonusMultiplierValue;
        public GameObject earnedBonusAmount;

        /// <summary>
        /// Set on a guess and cleared only when the scroll tween completes, so extra clicks during
        /// the slide and scroll are ignored.
        /// </summary>
        private bool isProcessing = false;
        private float bonusCoinWin;
        /// <summary>
        /// Kept so ChangeLanguage can rebuild the localized total-bet label with the same amount.
        /// </summary>
        private double totalBetAmountData;

        /// <summary>
        /// Multipliers per progress step, filled by SetBonusData; GameOver shows the entry at the
        /// engine's progressCounter, so the list must be set before a round ends.
        /// </summary>
        [SerializeField]
        private List<int> listBonusScale;


        [Header("Localization Parts")]
        public Localization locale;

        [System.Serializable]
        public class Localization
        {
            [Header("Sprites")]
            public Sprite[] imageProgressStone;
            public Sprite[] imageGameTitle;
            public Sprite[] imageContinue;
            public Sprite[] imageContinueClicked;
            public Sprite[] imageYouWin;

            [Header("Objects")]
            public Image progressStone;
            public Image gameTitle;
            public Button btnContinue;
            public Image youWin;

            public Text gamePlayDescription;
        }

        protected override void Awake()
        {
            base.Awake();

            transform.GetComponent<CanvasGroup>().alpha = 0;
            transform.GetComponent<CanvasGroup>().interactable = false;

            gameEngine = new GuessNumberGameEngine();
            btnUp.onClick.AddListener(() => GuessNumber(1));
            btnDown.onClick.AddListener(() => GuessNumber(-1));
            btnReset.onClick.AddListener(() => ResetGame());

            btnContinue.onClick.AddListener(() => OnExit());

            previousNumDefaultPosition = txtPreviousNumber.GetComponent<RectTransform>().localPosition;
        }

        /// <summary>
        /// Registering lets ChangeLanguage run on locale changes; ResetGame then puts the strip and
        /// gems in their start state before the panel is shown.
        /// </summary>
        public override void Start()
        {
            base.Start();

            LanguageManager.Register(this);
            ResetGame();
        }

        /// <summary>
        /// EN and any unlisted code use index 0 and CN uses 1 in every Localization sprite array,
        /// so each array needs at least two entries. The status label also gets the game-over text
        /// here, and the total-bet label is rebuilt from totalBetAmountData.
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
            int localeIndex = 0;
            switch (data.localeCode)
            {
                case LocaleCode.EN:
                    localeIndex = 0;
                    break;

                case LocaleCode.CN:
                    localeIndex = 1;
                    break;
                default:
                    break;
            }

            txtGameStatus.GetComponent<Text>().text = data.gameOver;
            txtTotalBetAmountForGame.text = data.room700BonusTotalBet + " " + totalBetAmountData.ToString(AMOUNT_FORMAT);

            locale.progressStone.GetComponent<Image>().sprite = locale.imageProgressStone[localeIndex];
            locale.gameTitle.sprite = locale.imageGameTitle[localeIndex];
            locale.youWin.sprite = locale.imageYouWin[localeIndex];
            locale.btnContinue.image.sprite = locale.imageContinue[localeIndex];

            locale.gamePlayDescription.text = data.room700BonusGamePlayDesc;
        }

        /// <summary>
        /// Fades in over 0.5 s and runs the first scroll after the same delay. ResetGame re-enables
        /// the guess buttons through ResumeButtonState, so they are disabled again right after it
        /// until that first scroll completes.
        /// </summary>
        public override void OnEnter()
        {
            SoundManager.StopSFX();
            SoundManager.Play(SM_AudioManager.Instance.bonusBgm, true);
            SoundManager.SetVolumeMusic(1);

            transform.GetComponent<CanvasGroup>().interactable = true;
            float fadeInDuration = 0.5f;
            LeanTween.value(gameObject, 0, 1, fadeInDuration).setOnUpdate(value =>
            {
                transform.GetComponent<CanvasGroup>().alpha = value;
            });
            ResetGame();

            btnUp.interactable = false;
            btnDown.interactable = false;
            LeanTween.delayedCall(fadeInDuration, () =>
            {
                ReadyToPlay();
            });
        }

        /// <summary>
        /// number is read as a JSON array with one multiplier per gem. The engine's move limit is
        /// the index of bonusMultiplier and its scale top is the last index; with 13 gems and
        /// bonusMultiplier at index 4 the player gets four correct guesses and the fifth loses,
        /// leaving progressCounter at 4 so GameOver shows that same multiplier. If the value is
        /// absent FindIndex gives -1 and the first guess loses.
        /// </summary>
        public void SetBonusData(SimpleJSON.JSONNode number, float bonusCoinWin, int bonusMultiplier)
        {
            Debug.Log("setbonusdata: , " + number.ToString());
            this.bonusCoinWin = bonusCoinWin;
            listBonusScale = new List<int>();
            listBonusScale.Clear();
            for (int i = 0; i < progressGems.Length; i++)
            {
                progressGems[i].transform.Find("Text").GetComponent<Text>().text = number[i].AsInt.ToString();
                progressGems[i].GetComponent<Button>().interactable = (i == 0);
                listBonusScale.Add(number[i].AsInt);
            }

            int matchedBonusScaleIndex = listBonusScale.FindIndex(x => x == bonusMultiplier);
            Debug.Log("max game we can set to play:  " + matchedBonusScaleIndex);
            gameEngine.Init(matchedBonusScaleIndex, listBonusScale.Count - 1);
        }

        /// <summary>
        /// Stores the amount for ChangeLanguage and writes it with AMOUNT_FORMAT to both the plain
        /// and the localized label.
        /// </summary>
        public void SetTotalBetAmount(double totalBetAmount)
        {
            totalBetAmountData = totalBetAmount;
            txtTotalBetAmount.GetComponent<Text>().text = totalBetAmount.ToString(AMOUNT_FORMAT);
            txtTotalBetAmountForGame.text = LanguageManager.CurrentLocaleData().room700BonusTotalBet + " " + totalBetAmount.ToString(AMOUNT_FORMAT);
        }
        /// <summary>
        /// isInitialRun is still true here, so the first scroll skips the previous-number slide.
        /// </summary>
        private void ReadyToPlay()
        {
            KeepPreviousPrepareToScroll();
        }

        /// <summary>
        /// Interaction is cut at once while the 0.5 s fade runs; only after the fade completes is
        /// the play controller shown, default audio restored, exitBonusMode cleared and the reel
        /// manager's CheckNextMove coroutine started on this component.
        /// </summary>
        public override void OnExit()
        {
            spinManager.DispatchUpdateDisplayEvent();
            if (SM_TopUIBarManager.Instance != null)
            {
                SM_TopUIBarManager.Instance.TopInfoIntegration(null, -long.MaxValue);
            }

            transform.GetComponent<CanvasGroup>().interactable = false;
            LeanTween.value(gameObject, 1, 0, 0.5f).setOnUpdate(value =>
            {
                transform.GetComponent<CanvasGroup>().alpha = value;
            }).setOnComplete(() =>
            {
                SM_PlayControllerManager.Show(true);
                SM_AudioManager.Instance.EnterDefault();
                spinManager.exitBonusMode = false;
                StartCoroutine(SM_ReelSpinManager.Instance.CheckNextMove(false));
            });
        }

        /// <summary>
        /// Slots 3 and up get random digits 1 to 9 (the int Random.Range upper bound is exclusive),
        /// except slot 18, which gets number. Slots 0 to 2 keep the digits copied from the previous
        /// scroll.
        /// </summary>
        private void SetRandomNumber(int number)
        {
            for (int i = 3; i < numbers.Length; i++)
            {
                if (i == 18)
                {
                    numberSprite.SetNumber(numbers[i], number);
                    continue;
                }
                numberSprite.SetNumber(numbers[i], Random.Range(1, 10));
            }
        }

        private void ShowPreviousNumber(int number)
        {

        }

        /// <summary>
        /// True until the first guess; ResetGame sets it back, so each new entry scrolls once
        /// without the previous-number slide.
        /// </summary>
        private bool isInitialRun = true;
        /// <summary>
        /// On a guess the engine has not been submitted yet, so randomNumber is still the old
        /// digit: it is stamped on the badge, the badge jumps to slot 1's position, slides and
        /// shrinks back to its default place over 1 s, and only then does the strip scroll.
        /// </summary>
        private void KeepPreviousPrepareToScroll(int chooseUpDown = -99)
        {
            btnDown.interactable = false;
            btnUp.interactable = false;
            // Stops any earlier slide so its completion cannot start another scroll.
            LeanTween.cancel(txtPreviousNumber);

            // first run will straight scroll with random number
            if (isInitialRun)
            {
                SetRandomNumber(gameEngine.randomNumber);
                Debug.Log("initial randomized number we got is:" + gameEngine.randomNumber);
                Debug.Log("Immediately scroll, also hide the previous number");
                // Duration 0 hides the badge immediately, since there is no earlier digit to show
                // on the first scroll.
                txtPreviousNumber.GetComponent<Image>().CrossFadeAlpha(0, 0, true);
                ScrollToRandomizedNumber(isInitialRun);
                return;
            }

            txtPreviousNumber.GetComponent<RectTransform>().position = numbers[1].GetComponent<RectTransform>().position;
            txtPreviousNumber.GetComponent<Image>().CrossFadeAlpha(1, 0, true);
            numberSprite.SetNumber(txtPreviousNumber, gameEngine.randomNumber);

            // slide backed to default position
            float showPreviousNumberDuration = 1;
            SoundManager.PlaySFX(sound.numberSwooshDown);
            LeanTween.moveLocal(txtPreviousNumber, previousNumDefaultPosition, showPreviousNumberDuration).setEase(LeanTweenType.easeOutQuad);
            LeanTween.scale(txtPreviousNumber, Vector3.one * 0.8f, showPreviousNumberDuration).setOnComplete(() =>
            {
                ScrollToRandomizedNumber(isInitialRun);
            });
        }

        /// <summary>
        /// Tweens the strip's local X from scrollStartPosition to scrollEndPosition over 3 s. On
        /// completion it copies the end digits to the front and snaps back to the start so the next
        /// scroll begins from what is shown, fades the badge out over 2 s, re-enables buttons and
        /// clears isProcessing. After a guess it then ends the round as a win if clicks reached
        /// maxOfScale, as a loss if the engine flagged game over, or else lights the next gem.
        /// </summary>
        private void ScrollToRandomizedNumber(bool isInitialRun)
        {
            btnUp.interactable = false;
            btnDown.interactable = false;
            Vector3 originPosition = numberScroll.GetComponent<RectTransform>().localPosition;
            LeanTween.value(numberScroll, scrollStartPosition, scrollEndPosition, 3)
            .setOnUpdate(value =>
            {
                Vector3 newPosition = new Vector3(value, originPosition.y, originPosition.z);
                numberScroll.GetComponent<RectTransform>().localPosition = newPosition;
            })
            .setEase(scrollTweenEase).setOnComplete(() =>
            {
                SoundManager.PlaySFX(sound.spinResult);
                CopyLastNumbersToFirst();
                numberScroll.GetComponent<RectTransform>().localPosition = new Vector3(scrollStartPosition, originPosition.y, originPosition.z);
                txtPreviousNumber.GetComponent<Image>().CrossFadeAlpha(0, 2, true);
                ResumeButtonState();
                isProcessing = false;
                if (!isInitialRun)
                {
                    // Checked before isGameOver: with limits of 12 and 12 the twelfth correct
                    // guess lands here and ends the round as a maximum win, so the losing branch
                    // in Submit is never reached.
                    if (gameEngine.currentClick == gameEngine.maxOfScale && !gameEngine.isGameOver)
                    {
                        Debug.Log("we reach the maximum playable game..");
                        SetProgress();
                        GameOver(true);
                        return;
                    }
                    if (gameEngine.isGameOver)
                    {
                        GameOver();
                        return;
                    }
                    SetProgress();
                }
            });
        }

        private void CopyLastNumbersToFirst()
        {
            int totalNumbersToCopy = 3; // Copy the last 3 numbers over the first 3, so the next scroll starts where this one ended.
            int index = 0;
            for (int i = 0; i < totalNumbersToCopy; i++, index++)
            {
                // Reads indices Length-3 to Length-1; with 22 entries, slots 19, 20 and 21 go into
                // 0, 1 and 2.
                numbers[i].GetComponent<Image>().sprite = numbers[index + (numbers.Length - totalNumbersToCopy)].GetComponent<Image>().sprite;
            }
        }

        /// <summary>
        /// Restores the pre-game layout: continue button at its hidden Y, game part centred,
        /// game-over part parked at hidePositionX. It also re-rolls the starting digit, fills the
        /// strip with it and leaves only the first gem clickable.
        /// </summary>
        public void ResetGame()
        {
            btnContinue.transform.localPosition = new Vector3(btnContinue.transform.localPosition.x, btnContinueHidePositionY, btnContinue.transform.localPosition.z);
            gamePart.GetComponent<RectTransform>().localPosition = Vector3.zero;
            gameOverPart.GetComponent<RectTransform>().localPosition = new Vector3(hidePositionX, 0, 0);
            isInitialRun = true;
            // With no arguments Init sets both the move limit and the scale top to 12, replacing
            // the values SetBonusData passed.
            gameEngine.Init();
            txtPreviousNumber.GetComponent<Image>().CrossFadeColor(Color.white, 0, true, true);
            SetRandomNumber(gameEngine.randomNumber);
            ShowPreviousNumber(-1);

            progressGems[0].GetComponent<Button>().interactable = true;
            for (int i = 1; i < progressGems.Length; i++)
            {
                progressGems[i].GetComponent<Button>().interactable = false;
            }

            txtGameStatus.text = "";

            ResumeButtonState();
        }

        /// <summary>
        /// Clears the tints left by GameOver's flashing, then disables down at 1 and up at 9 so the
        /// player never has to beat a digit with no lower or higher value; a shown 9 leaves only
        /// down active.
        /// </summary>
        private void ResumeButtonState()
        {
            btnUp.GetComponent<Image>().color = new Color(1, 1, 1);
            btnDown.GetComponent<Image>().color = new Color(1, 1, 1);
            btnDown.interactable = gameEngine.randomNumber > 1 ? true : false;
            btnUp.interactable = gameEngine.randomNumber < 9 ? true : false;
        }

        /// <summary>
        /// The badge must read the old digit before Submit replaces it, and the strip must be
        /// refilled with the new digit before the 1 s slide ends and the scroll starts.
        /// isInitialRun is cleared first so the slide path is taken.
        /// </summary>
        private void GuessNumber(int choiceValue)
        {
            if (isProcessing) return;
            SoundManager.PlaySFX(sound.buttonSfx);
            isProcessing = true;
            isInitialRun = false;

            KeepPreviousPrepareToScroll(choiceValue);
            gameEngine.Submit(choiceValue);
            ShowPreviousNumber(gameEngine.previousNumber);
            SetRandomNumber(gameEngine.randomNumber);
        }

        /// <summary>
        /// Moves the slider and level mask to the current click and plays an effect on that click's
        /// gem: green below 5, purple from 5 to 9, red from 10 up. progressGems needs an entry for
        /// every click count reached.
        /// </summary>
        private void SetProgress()
        {
            LeanTween.scale(glowEffect, Vector3.one * 1.5f, 0.5f).setLoopPingPong(1);
            progress.value = gameEngine.currentClick;
            levelingMaskImage.GetComponent<Image>().fillAmount = bonusLevelValue[gameEngine.currentClick];

            Button tempProgressGemButtonComponent = progressGems[gameEngine.currentClick].GetComponent<Button>();
            ParticleSystem instanceInstantiate;

            if (gameEngine.currentClick >= 10)
            {
                instanceInstantiate = imbueEffectRed;
            }
            else if (gameEngine.currentClick >= 5)
            {
                instanceInstantiate = imbueEffectPurple;
            }
            else
            {
                instanceInstantiate = imbueEffectGreen;
            }

            HighlightButtonState(instanceInstantiate, tempProgressGemButtonComponent);



            SoundManager.PlaySFX(sound.winTableProgress);
        }

        /// <summary>
        /// Spawns the effect as a child of the gem, copying the prefab's local position and scale.
        /// The gem becomes interactable 0.1 s before the particle duration ends and the copy is
        /// destroyed 1 s after; for a 2 s effect that is at 1.9 s and at 3 s.
        /// </summary>
        private void HighlightButtonState(ParticleSystem instancePS, Button parentGameObject)
        {
            var tempPS = Instantiate(instancePS, parentGameObject.GetComponent<RectTransform>().localPosition, Quaternion.identity);
            tempPS.transform.SetParent(parentGameObject.transform);
            tempPS.GetComponent<RectTransform>().localPosition = instancePS.transform.localPosition;
            tempPS.GetComponent<RectTransform>().localScale = instancePS.transform.localScale;

            LeanTween.delayedCall(tempPS.main.duration - 0.1f, () => // ~ remediation since the effect overlaps the button
            {
                parentGameObject.interactable = true;
            });

            LeanTween.delayedCall(tempPS.main.duration + 1f, () =>
            {
                Destroy(tempPS.gameObject);
            });

        }

        [System.Serializable]
        public class Sound
        {
            public AudioClip buttonSfx;
            public AudioClip lose;
            public AudioClip win;
            public AudioClip spin;
            public AudioClip spinResult;
            public AudioClip numberSwooshDown;
            public AudioClip winTableProgress;
            public AudioClip collectResult;
            public AudioClip bonusExitSfx;
            public AudioClip coinCount;
        }

        // Ends of the game - Game is a fail or won the game!
        private void GameOver(bool isMaxVictory = false)
        {
            // On a loss the button for the winning direction flashes: gameOverValue is the negated
            // last guess, so after a down guess it is 1 and up flashes. After 3.5 s the bonus is
            // collected, the multiplier is shown, the game part slides out and the result part in,
            // coins count up over 5 s, and the continue button slides into view.
            btnUp.interactable = false;
            btnDown.interactable = false;
            txtGameStatus.text = LanguageManager.CurrentLocaleData().gameOver;
            float animatingWinDuration = 0.5f;
            if (!isMaxVictory)
            {
                Debug.Log("Play Lose Soundclip");
                SoundManager.PlaySFX(sound.lose, false, 1f);
                txtGameStatus.text = LanguageManager.CurrentLocaleData().gameOver;

                Color highlightColor = new Color(1, 1, 1, 1f);
                Color originColor = new Color(1, 1, 1, 0.20f);
                Debug.Log("GameOver with gameOverValue:" + gameEngine.gameOverValue + " current click: " + gameEngine.progressCounter);
                if (gameEngine.gameOverValue >= 0)
                {
                    LeanTween.value(btnUp.gameObject, highlightColor, originColor, animatingWinDuration)
                    .setOnUpdate(value =>
                    {
                        btnUp.GetComponent<Image>().color = value;
                    })
                    .setLoopPingPong(6);
                }
                else
                {
                    LeanTween.value(btnDown.gameObject, highlightColor, originColor, animatingWinDuration)
                    .setOnUpdate(value =>
                    {
                        btnDown.GetComponent<Image>().color = value;
                    })
                    .setLoopPingPong(6);
                }
            }
            else
            {
                Debug.Log("Play Win Soundclip");
                SoundManager.PlaySFX(sound.win, false, 1f);
            }

            LeanTween.delayedCall(animatingWinDuration + 3f, () =>
            {

                CollectBonus();

                // progressCounter counts correct guesses, so this picks the last step reached; on
                // the maximum-win path it equals maxOfScale, the last index of the list.
                bonusMultiplierValue.GetComponent<Text>().text = "x" + listBonusScale[gameEngine.progressCounter];
                earnedBonusAmount.GetComponent<Text>().text = "0";

                LeanTween.moveLocalX(gamePart, hidePositionX, 0.5f).setEase(LeanTweenType.easeInBack);
                LeanTween.moveLocalX(gameOverPart, 0, 0.5f).setDelay(0.5f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                {
                    LeanTween.scale(locale.youWin.gameObject, Vector3.one * 1.1f, 0.5f).setLoopPingPong(6).setEase(LeanTweenType.easeInCubic);
                    SoundManager.PlaySFX(sound.coinCount, true);
                    LeanTween.value(earnedBonusAmount, 0, bonusCoinWin, 5.0f).setOnUpdate(value =>
                    {
                        earnedBonusAmount.GetComponent<Text>().text = value.ToString(AMOUNT_FORMAT);
                    }).setOnComplete(() =>
                    {
                        LeanTween.scale(earnedBonusAmount, Vector3.one * 1.2f, 0.5f).setLoopPingPong(1).setEase(LeanTweenType.easeInCubic);
                        SoundManager.StopSFX();
                        SoundManager.PlaySFX(sound.collectResult);
                        LeanTween.moveLocalY(btnContinue.gameObject, btnContinueShowPositionY, 0.5f).setEase(LeanTweenType.easeOutBack);
                    });
                });
            });
        }

        protected override void OnCollectBonusCompleted()
        {
            btnContinue.GetComponent<Image>().CrossFadeAlpha(1, 0.5f, true);
        }

        /// <summary>
        /// Maps digits 1 to 9 to sprites and puts one on a strip slot or the badge.
        /// </summary>
        [System.Serializable]
        public class NumberSprite
        {
            public Sprite n1;
            public Sprite n2;
            public Sprite n3;
            public Sprite n4;
            public Sprite n5;
            public Sprite n6;
            public Sprite n7;
            public Sprite n8;
            public Sprite n9;

            /// <summary>
            /// Built on first use and never rebuilt, so sprites assigned to n1 to n9 after the
            /// first SetNumber call are not picked up.
            /// </summary>
            private Dictionary<int, Sprite> numberDictionary;

            public void SetNumber(GameObject numberObj, int number)
            {
                PrepareDictionary();

                try
                {
                    // A digit outside 1 to 9 throws KeyNotFoundException, which is logged below
                    // and leaves the old sprite in place.
                    numberObj.GetComponent<Image>().sprite = numberDictionary[number];
                }
                catch (System.Exception e)
                {
                    Debug.LogError("Number input: " + number + " " + e.Message);
                }
            }

            private void PrepareDictionary()
            {
                if (numberDictionary != null)
                    return;

                numberDictionary = new Dictionary<int, Sprite>()
                {
                    {1,n1},
                    {2,n2},
                    {3,n3},
                    {4,n4},
                    {5,n5},
                    {6,n6},
                    {7,n7},
                    {8,n8},
                    {9,n9},
                };
            }

        }

        #region GUESS NUMBER GAME ENGINE

        /// <summary>
        /// Each Submit up to the limit moves the digit in the guessed direction, so the guess is
        /// right; once currentClick passes totalClick it moves the other way and the round is lost.
        /// The last three moves before and at the limit draw from capped bands.
        /// </summary>
        public class GuessNumberGameEngine
        {
            public int totalClick; // Maximum, total move in one game.
            public int currentClick; // current click/move .

            public int previousNumber; // latest show number.
            public int randomNumber; // Current game number stored here, nonetheless is store inside the GUI number.

            /// <summary>
            /// Set only by a submit past the limit and cleared only by Init.
            /// </summary>
            public bool isGameOver;

            /// <summary>
            /// Counts correct guesses and is not advanced by the losing submit, so it indexes the
            /// multiplier list in GameOver.
            /// </summary>
            public int progressCounter;
            /// <summary>
            /// Negated direction of the losing guess: 1 after a down guess, -1 after an up guess.
            /// </summary>
            public int gameOverValue;

            /// <summary>
            /// Used as an exclusive upper bound with int Random.Range, so MAX of 10 yields digits
            /// up to 9.
            /// </summary>
            public const int MIN = 1;
            public const int MAX = 10;

            public int maxGame;
            /// <summary>
            /// Compared with currentClick by the view; reaching it without game over ends the round
            /// as a maximum win. SetBonusData sets it to the last index of the multiplier list.
            /// </summary>
            public int maxOfScale;

            public void Init(int maxGame = 12, int maxOfScale = 12)
            {
                this.maxGame = maxGame;
                this.maxOfScale = maxOfScale;
                totalClick = maxGame;
                currentClick = 0;
                progressCounter = 0;

                // Below three moves the start digit is 3 to 6, otherwise 1 to 9; with a limit of 2
                // the first Submit already takes the second-to-last branch.
                if (totalClick < 3)
                {
                    randomNumber = UnityEngine.Random.Range(3, 7);
                }
                else
                {
                    randomNumber = UnityEngine.Random.Range(MIN, MAX);
                }

                isGameOver = false;
                Debug.Log("Guess Number Game initiated, <color=orange>random number: " + randomNumber + " ,totalclick:" + totalClick + ", max-game: " + maxOfScale + "</color>");
            }
            /// <summary>
            /// Records the shown digit as previousNumber, advances the click count, then picks the
            /// next digit by how far the count is from totalClick.
            /// </summary>
            public bool Submit(int upDownValue)
            {
                previousNumber = randomNumber;

                currentClick++;

                if (currentClick > totalClick)
                {
                    isGameOver = true;
                    gameOverValue = -upDownValue;
                    // Draws against the guess: after down the new digit is r+1 to 9, after up it
                    // is 1 to r-1; with 5 and a down guess the result is 6 to 9.
                    randomNumber = -upDownValue > 0 ? UnityEngine.Random.Range(randomNumber + 1, MAX) : UnityEngine.Random.Range(1, randomNumber);
                }
                else if (currentClick + 2 == totalClick)
                {
                    // Third move from the limit: a digit of 4 or less guessed down jumps to 1 and
                    // 6 or more guessed up jumps to 9; otherwise it goes to r+1..6 upward or
                    // 4..r-1 downward, so 5 up gives exactly 6.
                    progressCounter++;
                    if (randomNumber <= 4 && upDownValue < 0)
                    {
                        randomNumber = 1;
                    }
                    else if (randomNumber >= 6 && upDownValue > 0)
                    {
                        randomNumber = 9;
                    }
                    else
                    {
                        randomNumber = upDownValue > 0 ? UnityEngine.Random.Range(randomNumber + 1, 7) : UnityEngine.Random.Range(4, randomNumber);
                    }
                }
                else if (currentClick + 1 == totalClick)
                {
                    // Second move from the limit: same jumps to 1 and 9, with the bands widened to
                    // r+1..7 upward and 3..r-1 downward.
                    progressCounter++;
                    if (randomNumber <= 4 && upDownValue < 0)
                    {
                        randomNumber = 1;
                    }
                    else if (randomNumber >= 6 && upDownValue > 0)
                    {
                        randomNumber = 9;
                    }
                    else
                    {
                        randomNumber = upDownValue > 0 ? UnityEngine.Random.Range(randomNumber + 1, 8) : UnityEngine.Random.Range(3, randomNumber);
                    }
                }
                else if (currentClick == totalClick)
                {// highest level
                    // Last correct move draws from r+1..8 upward or 2..r-1 downward; 3 up gives 4
                    // to 8.
                    progressCounter++;
                    randomNumber = upDownValue > 0 ? UnityEngine.Random.Range(randomNumber + 1, 9) : UnityEngine.Random.Range(2, randomNumber);
                }
                else
                {
                    // Earlier moves use the full range past the shown digit: r+1..9 up or 1..r-1
                    // down.
                    progressCounter++;
                    randomNumber = upDownValue > 0 ? UnityEngine.Random.Range(randomNumber + 1, MAX) : UnityEngine.Random.Range(1, randomNumber);
                }
                string message = upDownValue >= 0 ? "up" : "down";
                Debug.Log("submitted-> " + message + " ,previous number: " + previousNumber + " ,randomNumber: " + randomNumber + " ,current click:" + currentClick);

                if (isGameOver)
                {
                    Debug.Log("Game Over, final is: " + randomNumber);
                }
                return isGameOver;
            }
        }

        #endregion
    }
}
