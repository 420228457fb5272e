/*
 * Customizes reel stopping for this room. Each reel picks its stop sound from the special icon it
 * shows, sets the depth of certain icons, and fills its cells from the result queue while flagging
 * matching icons during free spins. It then eases back from overspin. Four static counters shared
 * by all reel instances count the reels so far that showed each special icon; they drive the sound
 * choice and are reset by ResetStats after the last reel's bounce.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room3400ReelManager : ReelManagerV3
    {

        /// <summary>
        /// These are static, so every reel's stop adds to the same counts across one spin.
        /// </summary>
        public static int scatterCounter = 0;
        public static int jackpotCounter = 0;
        public static int bonusCounter = 0;
        public static int wildCounter = 0;

        /// <summary>
        /// Icons are checked in fixed priority, 5 then 21 then 3 then 2, so a reel holding several
        /// advances only the first matching counter. The new count picks the clip: the second reel
        /// showing icon 3 uses reelBonusSFX[1] if CheckCanPlaySoundScheme accepts that reel and
        /// count.
        /// </summary>
        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            // This default clip plays when no listed icon is present or the scheme check fails.
            AudioClip clip = audioManager.clip.reelStopSfx[0];

            if (IsReelContains(5))
            {
                jackpotCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 3, ReelPattern.R5_123, false))
                {
                    clip = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }
            }
            else if (IsReelContains(21))
            {
                clip = audioManager.clip.wildIconReelStopSfx;

            }
            else if (IsReelContains(3))
            {
                bonusCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, bonusCounter, 3, ReelPattern.R5_234, false))
                {
                    clip = audioManager.clip.reelBonusSFX[bonusCounter - 1];
                }
            }
            else if (IsReelContains(2))
            {
                scatterCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_234, false))
                {
                    clip = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                }
            }

            audioManager.PlaySfx(clip, audioManager.asReels[reelNumber], false);

        }

        /// <summary>
        /// Sets z by row for icons 2, 1 and 5: with 3 rows and coverFromUp, row 0 gets 1 * -0.05 =
        /// -0.05 and row 2 gets -0.15; without coverFromUp the order flips. Icon 2 gets a further
        /// -0.3, and other icons keep their z.
        /// </summary>
        protected override void RepositionHighSymbol(int[] symbolArray, bool coverFromUp)
        {
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                SlotIconManager thisIcon = GetSlotIconManagerOnRow(i);
                if (thisIcon.Icon == 2)
                {
                    thisIcon.transform.localPosition = new Vector3(thisIcon.transform.localPosition.x, thisIcon.transform.localPosition.y, ((coverFromUp ? i + 1 : currentSlotMachine.Rows() - i) * -0.05f) - 0.3f);
                }
                else if (thisIcon.Icon == 1 || thisIcon.Icon == 5)
                {
                    thisIcon.transform.localPosition = new Vector3(thisIcon.transform.localPosition.x, thisIcon.transform.localPosition.y, ((coverFromUp ? i + 1 : currentSlotMachine.Rows() - i) * -0.05f));
                }
            }

        }
        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }

        /// <summary>
        /// Writes the queue onto the rows in reverse, so with 3 rows, row 0 takes
        /// queueIconResult[2]. In free spin mode, cells matching FreeSpinType go to
        /// ActiveMysteryScatter, and the casts require the room-specific spin manager and symbol
        /// types.
        /// </summary>
        protected override void SetAllIconsFromTheQueue(int reelStartingIndex)
        {
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                SetIconOnRow(reelStartingIndex + i, queueIconResult[currentSlotMachine.Rows() - 1 - i]);

                if (spinManager.enterFreeSpinMode && GetSymbol(i).Icon == ((Room3400SpinManager)spinManager).FreeSpinType())
                {
                    ((Room3400SpinManager)spinManager).ActiveMysteryScatter((Slot3400SymbolManager)GetSymbol(i));
                }
            }
        }

        /// <summary>
        /// Eases the reel from its overspin offset back to originalReelsPosition along
        /// bounceBackCurve over bounceBackTime_Immediate or bounceBackTime_Auto; at timer 0 the
        /// offset is overSpinDeltaY * (1 - curve(0)).
        /// </summary>
        protected override IEnumerator ReelBounceBack()
        {
            float bounceBackTime = (stopReelParams.isImmediately) ? bounceBackTime_Immediate : bounceBackTime_Auto;
            float timer = 0;
            while (timer < bounceBackTime)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition - reelOption.overSpinDeltaY * (1f - bounceBackCurve.Evaluate(timer / bounceBackTime)), transform.localPosition.z);
                timer += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            //bounce back and trigger callback
            transform.localPosition = new Vector3(transform.localPosition.x, originalReelsPosition, transform.localPosition.z);


            DelegateThisReelStop();

            // Only the last reel fades the background music when the spin won nothing, falling
            // back to SM_AudioManager when audioManager is null. It also clears inSpinning and
            // resets the shared counters for the next spin.
            if (stopReelParams.isLastReel)
            {
                Debug.Log("this is the last reel.");
                //bg music
                if (audioManager != null)
                {
                    if (spinManager.slotdata.totalWin == 0)
                    {
                        fadeOutBGMTween = LeanTween.delayedCall(gameObject, 2f, AudioMixerFadeOutBGM).id;
                    }
                }
                else
                {
                    SM_AudioManager.Instance.PlayBGMFadeOut(1f, 2f);
                }
                spinManager.inSpinning = false;
                ResetStats();
            }

        }


    }
}
