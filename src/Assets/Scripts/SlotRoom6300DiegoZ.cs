/*
 * Customizes a slot room with an intro sequence, a jackpot mini-game, localized free-spin sprites
 * and per-reel climax frames. ReadyToPlay is held back: it only raises a flag, and FixedUpdate
 * runs the timed opening once the tagged loading object is gone, calling the base ReadyToPlay and
 * showing the play panel at the eight-second mark. Jackpot events from ReelSpinManagerV3 are
 * handled while the component is enabled, and the finish callback is passed on to the jackpot
 * game. Audio goes through a lazily created ICustomAudioV2, chosen by whether the room uses win
 * BGM.
 */
using System;
using DragonBones;
using static ValbeTia.SlotMachine.OneSGameServer;
using UnityEngine;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Component;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom6300DiegoZ : SlotMachineP064, Extra.ICustomEffect, Sound.ISupportCustomAudioV2, ILanguageManager
    {
        public GameObject bigWinContent;
        public JackpotGameManager jackpotGame;
        public GameObject[] openingObjs;
        public GameObject[] fogs;
        public GameObject openingEffect;

        public UnityArmatureComponent zorroOpening;

        private GameObject loadingTemp;

        public bool inJackpotMode = false;
        [SerializeField] private Component.SlotGameToast toast;
        Coroutine coinLoopBgm;
        private Room6300AudioManager room6300Audio;
        int delaytween1, delaytween2;
        private bool showOpening;

        //If use Static need to use Resource.Load
        public SpriteRenderer[] freespinObj;
        public Sprite[] freespinTxt;

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;
        [SerializeField] AudioClip[] reelClimaxSoundSet;
        private Sound.ICustomAudioV2 customAudioV2;

        private void OnEnable()
        {
            ReelSpinManagerV3.OnTriggerJackpotEventV2 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            ReelSpinManagerV3.OnTriggerJackpotEventV2 -= InitializeJackpot;
            // Also clears the shared DragonBones factory.
            UnityFactory.factory.Clear();
        }

        void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null)
        {
            // With no jackpot type or no winnings, the callback runs at once and the normal flow
            // continues. Otherwise the panel is hidden, the music fades and the jackpot game is
            // handed the callback.
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }

            inJackpotMode = true;

            SM_PlayControllerManager.Instance.ShowPanel(false);

            ((WinBgmGameAudioManager)audioManager).PlayBGMFadeOut();
            jackpotGame.gameObject.SetActive(true);
            jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
        }

        protected override void Awake()
        {
            base.Awake();
            //z loading awake
            loadingTemp = GameObject.FindGameObjectWithTag("CustomLoading");
            showOpening = false;
            // Places the opening objects at local (0, 4, 0) and hides the fogs and armature until
            // the intro moves and shows them.
            ResetOpeningAsset();

            inJackpotMode = false;

            if (isWinBgm)
            {
                ((WinBgmGameAudioManager)audioManager)
                    .ChangeWinBgm(audioManager.clip.normalWinBgm, true);
            }

            LanguageManager.Register(this);
            room6300Audio = FindObjectOfType<Room6300AudioManager>();
        }

        protected override void Start()
        {
            // Hides the play panel before base setup so it stays hidden until the opening shows
            // it.
            playController.ShowPanel(false);
            base.Start();
        }

        public override void ShowBigWin()
        {
            this.bigWinContent
                .GetComponent<ICustomBigWin>()
                .ShowBigWinContent(spinManager.slotdata.totalWin);
        }

        public override void CancelCoinBgm()
        {
            GetCustomAudioV2().StopSfx();
            ((WinBgmGameAudioManager)audioManager).WinBgmFadeInOut(false);
        }

        public void ChangeLanguage(LanguageData data)
        {
            foreach (SpriteRenderer freespin in freespinObj){
                // Picks the sprite by the numeric locale code, so freespinTxt needs one sprite per
                // code, in that order.
                freespin.sprite = freespinTxt[(int)data.localeCode];
            }
            toast.UpdateLocaleData(data.room4400NormToast, data.room4400FreeToast, data.room4400SpinningToast);
        }

        public GameObject[] customReelClimax
        {
            get {   return this.reelClimaxFrame; }
        }

        //  Used In Spinning Animation
        public void PlayCustomReelClimax(int reelIndex)
        {
            int index = reelIndex;

            if (reelClimaxFrame != null)
            {
                // Turns off the previous reel's frame and lights this one; for example, reelIndex
                // 3 hides frame 2 and shows frame 3. reelIndex must therefore be at least 1 and
                // below the frame count.
                reelClimaxFrame[index - 1].SetActive(false);
                reelClimaxFrame[index].SetActive(true);
            }
        }

        //  Used In Spinning Animation
        public void ResetCustomReelClimax()
        {
            if (reelClimaxFrame != null)
            {
                for(int i = 0; i < reelClimaxFrame.Length; i++)
                    reelClimaxFrame[i].SetActive(false);
            }
        }

        //  Used In Spinning Animation
        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            // Reads from the audio manager's climax sequences rather than from the serialized set
            // on this component.
            return audioManager.clip.reelClimaxSequences[index];
        }

        #region Opening Anim
        private void ResetOpeningAsset()
        {
            for(int i = 0; i < openingObjs.Length; i++){
                openingObjs[i].transform.localPosition = new Vector3(0, 4, 0);
            }
            for(int i = 0; i < fogs.Length; i++){
                fogs[i].SetActive(false);
            }
            zorroOpening.gameObject.SetActive(false);
        }

        protected override void ReadyToPlay()
        {
            // Defers the real ReadyToPlay: FixedUpdate starts the opening once showOpening is set
            // and the loading object is gone.
            isLastLogin = false;
            showOpening = true;
        }

        public GameObject ToastMessageObject()
        {
            return toast.gameObject;
        }

        void FixedUpdate()
        {
            if(loadingTemp == null && showOpening)
            {
                // Cleared first so the opening is scheduled only once.
                showOpening = false;
                openingEffect.SetActive(true);
                // Timeline from here: the armature plays at 2.7s; at 8s the board slides in, fogs
                // appear and play becomes available; at 9.5s the armature and effect are hidden.
                delaytween1 = LeanTween.delayedCall(gameObject, 2.7f, () => {
                    zorroOpening.gameObject.SetActive(true);
                    zorroOpening.animation.GotoAndPlayByFrame("paper_animation", 1, 1);
                }).id;
                delaytween2 = LeanTween.delayedCall(gameObject, 8f, () => {
                    for(int i = 0; i < openingObjs.Length; i++){
                        LeanTween.moveLocal(openingObjs[i], Vector3.zero, 0.3f);
                    }
                    for(int i = 0; i < fogs.Length; i++){
                        fogs[i].SetActive(true);
                    }
                    playController.ShowPanel(true);
                    // Called through base so that this room's own override, which only sets the
                    // flag, is skipped.
                    base.ReadyToPlay();
                    room6300Audio.PlaySfxIntroVO();
                }).id;
                LeanTween.delayedCall(gameObject, 9.5f, () => {
                    zorroOpening.gameObject.SetActive(false);
                    openingEffect.SetActive(false);
                });
            }
        }
        #endregion

        public Sound.ICustomAudioV2 GetCustomAudioV2(){
            // Created once on first use, and the win-BGM or win-line variant is fixed by isWinBgm
            // at that moment.
            if(customAudioV2 == null){
                if(isWinBgm){
                    customAudioV2 = new WinBgmCustomAudioV2(audioManager, this);
                }else{
                    customAudioV2 = new WinLineCustomAudioV2(audioManager, this);
                }
            }
            return customAudioV2;
        }
    }
}
