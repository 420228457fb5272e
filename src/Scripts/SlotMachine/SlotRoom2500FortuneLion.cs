/*
 * Drives a 3×3 room with a timed jackpot intro, tiered win sounds, a localized toast and a
 * per-reel climax frame effect. A static jackpot event from the spin manager starts
 * InitializeJackpot. That method runs a fixed timeline on the transition object and, when it ends,
 * hands control back through a callback. The win-sound methods return the chosen clip's length, so
 * callers can wait that long before moving on. The climax methods keep a single reel frame lit as
 * the climax moves across the reels and switch the light-bulb animator between its fast and normal
 * states.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.CustomBigWin;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Component;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom2500FortuneLion : SlotMachineP026, ICustomEffect,ICustomAudioV2, ILanguageManager
    {
        public GameObject bigWinContent;
        /// <summary>
        /// True from the start of the jackpot transition until its 6 s timeline ends.
        /// </summary>
        public bool inJackpotMode;

        public GameObject jackpotTransition;
        public AudioClip jackpotTransitionAudio;

        [SerializeField]
        private SlotGameToast toast;

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;
        public Animator lightBulbObj;

        [SerializeField]
        private AudioClip[] reelClimaxSoundSet;

        private void OnEnable()
        {
            // The event is static, so the handler is removed again in OnDisable; without that, a
            // disabled room would still react to jackpot triggers.
            Room2500SpinManager.OnTriggerJackpotEventRoom2500 += InitializeJackpot;
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            Room2500SpinManager.OnTriggerJackpotEventRoom2500 -= InitializeJackpot;
        }

        /// <summary>
        /// Timeline: at 0 s the play panel is hidden and the transition starts; at 1.5 s the camera
        /// shakes by a 0.01 offset; at 4 s the shake stops and the camera snaps to (0, 0, -10); at
        /// 6 s the transition hides and onFinishedAction runs. The delayed calls are tied to
        /// jackpotTransition.
        /// </summary>
        void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            inJackpotMode = true;
            SM_PlayControllerManager.Instance.ShowPanel(false);
            audioManager.PlaySfx(jackpotTransitionAudio, null, false);
            jackpotTransition.SetActive(true);
            LeanTween.delayedCall(jackpotTransition, 1.5f, () =>
            {
                    // setLoopClamp keeps repeating the small move until the camera's tweens are
                    // cancelled at 4 s.
                    LeanTween.move(Camera.main.gameObject, new Vector3(Camera.main.gameObject.transform.position.x - 0.01f, Camera.main.gameObject.transform.position.y + 0.01f, Camera.main.gameObject.transform.position.z), 0.2f).setLoopClamp();
            });
            LeanTween.delayedCall(jackpotTransition, 4f, () =>
            {
                LeanTween.cancel(Camera.main.gameObject);
                Camera.main.gameObject.transform.position = new Vector3(0, 0, -10f);
            });
            LeanTween.delayedCall(jackpotTransition, 6f, () =>
            { 
                jackpotTransition.SetActive(false);
                inJackpotMode = false;
                onFinishedAction();
            });
        }

        protected override void Awake()
        {
            base.Awake();
            inJackpotMode = false;
            // Registering here lets the language manager call ChangeLanguage to refresh the toast
            // text.
            LanguageManager.Register(this);
        }

        public override void ShowBigWin()
        {
            bigWinContent.GetComponent<CustomBigWinRoom2500>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }

        #region sequence pattern

        public override int Rows()
        {
            return 3;
        }
        public override int Cols()
        {
            return 3;
        }

        #endregion

        #region sfx for fortune lion

        /// <summary>
        /// Chooses and plays a line-win clip and returns its length in seconds. During autospin a
        /// random basic clip plays at once. Otherwise the clip is picked by ratio of win to bet:
        /// with a bet of 100, a win of 50 uses lineSfx, 250 uses lineWin2Sfx and 400 uses
        /// lineWin3Sfx.
        /// </summary>
        public float AllWinSfx()
        {
            float _result = 0;
            if (spinManager.currentMode == ReelSpinManagerType.AUTOSPIN ||
                spinManager.AutoSpinCount > 0 ||
                spinManager.AutoSpinCount == -1)
            {
                AudioClip clip = audioManager.clip.lineSfx[Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = clip;
                audioManager.asWinLine.Play();
                return clip.length;
            }

            // win < bet
            if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
            {
                AudioClip clip = audioManager.clip.lineSfx[Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = clip;
                _result = clip.length;
            }
            // bet <= win < 4x bet
            else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet &&
                spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 4)
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
                _result = audioManager.asWinLine.clip.length;
            }
            // win >= 4x bet
            else
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                _result = audioManager.asWinLine.clip.length;
            }
            audioManager.asWinLine.Play();
            return _result;
        }

        public float FiveOfAKindSfx()
        {
            // Returns 0 when there is no five-of-a-kind, so callers add no wait.
            if (spinManager.slotdata.totalWinOfAKind == 5)
            {
                audioManager.PlaySfx(audioManager.clip.fiveOfAKind, audioManager.asFiveOfAKind, false);
                return audioManager.clip.fiveOfAKind.length;
            }
            return 0;
        }

        /// <summary>
        /// Works like AllWinSfx, except that during a big win it plays nothing and only returns the
        /// big-win clip's length, so callers wait for that sound.
        /// </summary>
        public float GeneralWinSfx()
        {
            float _result = 0f;
            if (spinManager.currentMode == ReelSpinManagerType.AUTOSPIN ||
                spinManager.AutoSpinCount > 0 ||
                spinManager.AutoSpinCount == -1)
            {
                if (spinManager.inBigWin)
                {
                    return audioManager.clip.bigWinSfx.length;
                }
                else
                {
                    AudioClip clip = audioManager.clip.lineSfx[Random.Range(0, audioManager.clip.lineSfx.Length)];
                    audioManager.asWinLine.clip = clip;
                    audioManager.asWinLine.Play();
                    return clip.length;
                }
            }

            // normal gameplay
            if (spinManager.inBigWin)
            {
                return audioManager.clip.bigWinSfx.length;
            }

            // win < bet
            if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
            {
                AudioClip clip = audioManager.clip.lineSfx[Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = clip;
                _result = clip.length;
            }
            // bet <= win < 4x bet
            else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet &&
                spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 4)
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
                _result = audioManager.asWinLine.clip.length;
            }
            // win >= 4x bet
            else
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                _result = audioManager.asWinLine.clip.length;
            }
            audioManager.asWinLine.Play();
            return _result;

        }

        public void StopSfx()
        {
        }

        #endregion

        public void ChangeLanguage(LanguageData data)
        {
            // Passes the normal, free-spin and spinning toast texts for this room.
            toast.UpdateLocaleData(data.room2500NormToast, data.room2500FreeToast, data.room2500SpinningToast);
        }

        public GameObject[] customReelClimax { get { return reelClimaxFrame; } }

        /// <summary>
        /// Hides the previous reel's frame and shows this reel's frame, so only one frame is lit as
        /// the climax moves along the reels. The lights also switch to the "Fast" state.
        /// </summary>
        public void PlayCustomReelClimax(int reelIndex)
        {
            int index = reelIndex;

            if (reelClimaxFrame != null)
            {
                reelClimaxFrame[index - 1].SetActive(false);
                reelClimaxFrame[index].SetActive(true);

                lightBulbObj.Play("Fast");
            }
            
        }

        /// <summary>
        /// Puts the lights back to "Normal" and hides every frame, ending any climax shown by
        /// PlayCustomReelClimax.
        /// </summary>
        public void ResetCustomReelClimax()
        {
            lightBulbObj.Play("Normal");
            if (reelClimaxFrame != null)
            {
                for (int i = 0; i < reelClimaxFrame.Length; i++)
                {
                    reelClimaxFrame[i].SetActive(false);
                }
            }
            

        }

        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            // Reads the clip from the audio manager's reelClimaxSequences.
            return audioManager.clip.reelClimaxSequences[index];
        }
    }
}
