/*
 * Drives the look and sound of one slot room on top of SlotMachineP020. It hands big wins to a
 * custom big-win component. When the spin manager's static jackpot event fires, it starts the
 * jackpot game after a delay. It picks win sounds by how the total win compares with the total
 * bet, moves a reel-climax frame from reel to reel, and swaps sideline sprites and toast text when
 * the language changes. The jackpot handler is attached in OnEnable and removed in OnDisable, so
 * only an enabled room reacts. The audio methods return clip lengths in seconds so callers can
 * wait for the sound to finish.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.CustomBigWin;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
        /// <summary>
        /// The audio, climax and language members below are this room's implementations of the
        /// three interfaces it declares.
        /// </summary>
        public class SlotRoom1900Rhino : SlotMachineP020, ICustomEffect, ICustomAudioV2, ILanguageManager
        {
                // Big win sequence
                public GameObject bigWinContent;
		public JackpotGameManagerV2 jackpotGame;

                /// <summary>
                /// ChangeLanguage switches these sprites between the CN and default
                /// "sidelines_ways" art, and switches sidelineFSText to the matching free-spin art
                /// in the same way.
                /// </summary>
                public GameObject[] sidelineText;
                public GameObject[] sidelineFSText;
                [Header("Toast Msg")]
                [SerializeField]
                private SlotGameToast toast;
                
                [Header("Climax Event")]
                public GameObject[] reelClimaxFrame;
                [SerializeField]
                AudioClip[] reelClimaxSoundSet;
                
                protected override void Start()
                {
                        // Registration runs before base.Start, so LanguageManager knows this room
                        // before the base start-up code runs.
                        LanguageManager.Register(this);
                        
                        base.Start();
                }

                /// <summary>
                /// It subscribes here and unsubscribes in OnDisable, so a disabled room handles no
                /// jackpots and the static event holds no delegate to it while it is off.
                /// </summary>
                private void OnEnable()
                {
                        // bonus game jackpot
                        Room1900SpinManager.OnTriggerJackpotEventRoom1900 += this.InitializeJackpot; 
                }
                
                protected override void OnDisable()
                {
                        base.OnDisable();
                        Room1900SpinManager.OnTriggerJackpotEventRoom1900 -= this.InitializeJackpot;
                }

                // Jackpot Game
                private void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
                {
                        // A NONE type or an amount of zero or less means there is nothing to show.
                        // The callback runs at once, and the panel and game mode are left as they
                        // are.
                        if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0 )
                        {
                                onFinishedAction();
                                return;
                        }
                        
                        // How many seconds LeanTween waits after the panel is hidden and the mode
                        // is switched, before the jackpot game appears.
                        float delay = 1;
                        
                        SM_PlayControllerManager.Instance.ShowPanel(false);
                        // The switch from NORMAL to JACKPOT happens before the delay, so anything
                        // listening sees jackpot mode during the one-second wait.
                        SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.NORMAL, SlotMachineCore.GameMode.JACKPOT);
                        // The delayed call is tied to the jackpot game's object. When it fires,
                        // that object is activated first and then initialized, and
                        // onFinishedAction is passed straight through to the jackpot game.
                        LeanTween.delayedCall(jackpotGame.gameObject, delay, () =>
                        {
                                jackpotGame.gameObject.SetActive(true);
                                jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
                        });
                }
                
		public override void ShowBigWin()  
		{
                        // The amount shown is the spin data's totalWin as it stands when this is
                        // called.
                        bigWinContent.GetComponent<CustomBigWinRoom1900>().ShowBigWinContent(spinManager.slotdata.totalWin);
		}
                
                #region Audio

                public float AllWinSfx()
                {
                        float GeneralWinAudioLength = 0;
                        // During free spins or auto spin (a positive count, or -1), the win tiers
                        // are skipped and a random plain line clip plays.
                        if (spinManager.currentMode == SlotMachineCore.GameMode.FREESPIN ||
                            spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
                        {
                                // play line sfx
                                        AudioClip clip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                                        audioManager.asWinLine.clip = clip;
                                        audioManager.asWinLine.Play();
                                        return clip.length;
                        }
                        else
                        {
                                // Outside those modes the clip follows the win-to-bet ratio. With
                                // a bet of 100, a win of 60 gets a line clip, 250 gets a mid clip
                                // from lineWin2Sfx, and 400 or more gets a huge clip from
                                // lineWin3Sfx.
                                if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet )
                                {
                                        // play line sfx
                                        AudioClip clip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                                        audioManager.asWinLine.clip = clip;

                                        GeneralWinAudioLength = clip.length;
                                }
                                else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet &&
                                         spinManager.slotdata.totalWin < spinManager.slotdata.totalBet*4)
                                {
                                        // play mid win sfx
                                        audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
                                        GeneralWinAudioLength = audioManager.asWinLine.clip.length;
                                }
                                else
                                {
                                        // play huge win sfx
                                        audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                                        GeneralWinAudioLength = audioManager.asWinLine.clip.length;
                                }

                                // Play is called once, after whichever branch chose the clip.
                                audioManager.asWinLine.Play();
                                return GeneralWinAudioLength;
                        }
                }
                
                public float FiveOfAKindSfx()
                {
                        // Only an exact count of 5 plays the clip; any other count returns 0, so
                        // the caller's wait adds nothing.
                        if (spinManager.slotdata.totalWinOfAKind == 5)
                        {
                                audioManager.PlaySfx(audioManager.clip.fiveOfAKind, audioManager.asFiveOfAKind);
                                return audioManager.clip.fiveOfAKind.length;
                        }

                        return 0;
                }

                /// <summary>
                /// Works like AllWinSfx but checks inBigWin first. During a big win it plays
                /// nothing on asWinLine and only reports bigWinSfx's length.
                /// </summary>
                public float GeneralWinSfx()
                {
                        float GeneralWinAudioLength = 0;
                        if (spinManager.currentMode == SlotMachineCore.GameMode.FREESPIN ||
                            spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
                        {
                                if (spinManager.inBigWin)
                                {
                                        // play big win sfx
                                        return   audioManager.clip.bigWinSfx.length;
                                }
                                else
                                {
                                        // play line sfx
                                        AudioClip clip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                                        audioManager.asWinLine.clip = clip;
                                        audioManager.asWinLine.Play();
                                        return clip.length;
                                }
                        }
                        else
                        {
                                if (spinManager.inBigWin)
                                {
                                        // play big win sfx
                                        return  audioManager.clip.bigWinSfx.length;
                                }
                                else
                                {
                                        // Same three tiers as AllWinSfx: below the bet, from the
                                        // bet up to just under four times it, and four times or
                                        // more.
                                        if (spinManager.slotdata.totalWin >= 0 &&
                                            spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
                                        {
                                                // play line sfx
                                                AudioClip clip = audioManager
                                                        .clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                                                audioManager.asWinLine.clip = clip;

                                                GeneralWinAudioLength = clip.length;
                                        }
                                        else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet &&
                                                 spinManager.slotdata.totalWin < (spinManager.slotdata.totalBet*4))
                                        {
                                                // play mid win sfx
                                                audioManager.asWinLine.clip =
                                                        audioManager.clip.lineWin2Sfx[
                                                                UnityEngine.Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
                                                GeneralWinAudioLength = audioManager.asWinLine.clip.length;
                                        }
                                        else
                                        {
                                                // play huge win sfx
                                                audioManager.asWinLine.clip =
                                                        audioManager.clip.lineWin3Sfx[
                                                                UnityEngine.Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                                                GeneralWinAudioLength = audioManager.asWinLine.clip.length;
                                        }

                                        audioManager.asWinLine.Play();
                                        return GeneralWinAudioLength;
                                }
                        }
                }

                /// <summary>
                /// Empty, so calling it stops no win sound.
                /// </summary>
                public void StopSfx()
                {
                        // reserved
                }

                /// <summary>
                /// Plays the room audio manager's spin clip when the manager is set, otherwise the
                /// shared SM_AudioManager spin clip through SoundManager. Either way it returns the
                /// AudioSource that plays it.
                /// </summary>
                public override AudioSource PlaySpinningSfx()
                {
                        // play custom reel spin sound.
                        if (audioManager != null)
                        {
                                return audioManager.PlayCustomSFXAudioSource(audioManager.clip.spinSfx);
                        }
                        else
                        {
                                // there should be no else-situation for this one
                                return SoundManager.PlaySFX(SM_AudioManager.Instance.spinSfx);
                        }
                }

                #endregion

                #region Custom Features
		
                /// <summary>
                /// Returns the same frame array that PlayCustomReelClimax and ResetCustomReelClimax
                /// switch on and off.
                /// </summary>
                public GameObject[] customReelClimax
                {
                        get
                        {
                                return reelClimaxFrame;
                        }
                }
                
                /// <summary>
                /// reelIndex must run from 1 to Length - 1 because the previous entry is also read.
                /// For example, reelIndex 3 hides frame 2 and shows frame 3, moving the highlight
                /// one reel along; 0 would read index -1 and throw.
                /// </summary>
                public void PlayCustomReelClimax(int reelIndex)
                {
                        int count = reelIndex;
                        if (reelClimaxFrame != null)
                        {
                                // Reel climax effect
                                reelClimaxFrame[count - 1].SetActive(false);
                                reelClimaxFrame[count].SetActive(true);
                        }
                }

                /// <summary>
                /// Hides every frame, clearing any highlight left by PlayCustomReelClimax.
                /// </summary>
                public void ResetCustomReelClimax()
                {
                        if (reelClimaxFrame != null)
                        {
                                for (int i = 0; i < reelClimaxFrame.Length; i++)
                                {
                                        reelClimaxFrame[i].SetActive(false);
                                }
                        }
                }

                /// <summary>
                /// The index defaults to 0. An index outside the audio manager's
                /// reelClimaxSequences throws IndexOutOfRangeException.
                /// </summary>
                public AudioClip GetClimaxSoundSet(int index = 0)
                {
                        // !! Make sure the audioclip order in the audiomanagerV2 is the same
                        return audioManager.clip.reelClimaxSequences[index];
                }

                #endregion

                // Language Changer
                public void ChangeLanguage(LanguageData data)
                {
                        // LocaleCode.CN selects the CN sprite names; every other locale gets the
                        // default names.
                        if (data.localeCode == LocaleCode.CN) // CN
                        {
                                foreach (var lineTxt in sidelineText)
                                {
                                        lineTxt.GetComponent<tk2dSprite>().SetSprite("sidelines_waysCN");
                                }

                                foreach (var fsText in sidelineFSText)
                                {
                                        fsText.GetComponent<tk2dSprite>().SetSprite("sidelines_freespin_CN");
                                }
                        }
                        else
                        {
                                foreach (var lineTxt in sidelineText)
                                {
                                        lineTxt.GetComponent<tk2dSprite>().SetSprite("sidelines_ways");
                                }

                                foreach (var fsText in sidelineFSText)
                                {
                                        fsText.GetComponent<tk2dSprite>().SetSprite("sidelines_freespin");
                                }
                        }
                        
                        // The toast text is updated for every locale, after the sprites.
                        toast.UpdateLocaleData(data.room1900NormToast, data.room1900FreeToast, data.room1900SpinningToast);
                }
                
        }
}
