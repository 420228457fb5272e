/*
 * Customises a slot room's presentation: it highlights winning icons, supplies the reel climax
 * clips, plays a win-line sound and shows the big-win panel. HandleIconCustomAnimation is the only
 * member here that touches icon objects: it moves the icon and toggles its "WinBox" child.
 * WinLineSfx reads spinManager.slotdata.winLineCount to pick one of three clips and reports that
 * clip's length to the caller. ShowBigWin passes slotdata.totalWin to the CustomBigWinRoom300
 * component on bigWinContent, so that component must be on that object.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom300GoBanana : SlotMachineEgghead, ICustomAudio, SlotIconManager.ICustomIconAnimation
    {
        [SerializeField] AudioClip[] reelClimaxSoundSet;
        public AudioClip lineSfx, lineWin2Sfx, lineWin3Sfx, flipSfx;
        public GameObject bigWinContent;

        /// <summary>
        /// Switches one icon between its highlighted and normal state. On true, the icon moves
        /// along local z and its WinBox animation starts. On false, the icon returns exactly to
        /// defaultLocalPosition and the WinBox is hidden and stopped, so calling it twice with the
        /// same flag is harmless.
        /// </summary>
        public void HandleIconCustomAnimation(GameObject gameObject, Vector3 defaultLocalPosition, bool animateStatus)
        {
            // Applied as Vector3.forward * -1, so a default of (0, 0, 0) becomes (0, 0, -1).
            float distance = -1f;
            if (animateStatus)
            {
                gameObject.transform.localPosition = defaultLocalPosition + Vector3.forward * distance;
                // Transform.Find with a plain name looks only among direct children, and icons
                // without a WinBox just skip the box step.
                Transform winBoxObj = gameObject.transform.Find("WinBox");
                if (winBoxObj != null)
                {
                    winBoxObj.gameObject.SetActive(true);
                    winBoxObj.gameObject.GetComponent<tk2dSpriteAnimator>().Play("WinBox-Animate");
                }
            }
            else
            {
                gameObject.transform.localPosition = defaultLocalPosition;
                Transform winBoxObj = gameObject.transform.Find("WinBox");
                if (winBoxObj != null)
                {
                    winBoxObj.gameObject.SetActive(false);
                    winBoxObj.gameObject.GetComponent<tk2dSpriteAnimator>().Play("Stop");
                }
            }
        }

        #region ===== ICustomAudio Methods =====
        /// <summary>
        /// Indexes the serialized array directly, so an index outside its length throws instead of
        /// falling back to another clip.
        /// </summary>
        public override AudioClip GetClimaxSoundSet(int index = 0)
        {
            return reelClimaxSoundSet[index];
        }

        #endregion ===== ICustomAudio Methods =====

        /// <summary>
        /// The flip clip is not counted in audioClipLength; the out value is the length of the line
        /// clip alone.
        /// </summary>
        public void WinLineSfx(out float audioClipLength)
        {
            // Stops any sound effect still playing, so the flip and line clips do not overlap
            // earlier ones.
            SoundManager.StopSFX();
            SoundManager.PlaySFX(flipSfx, false, 0f, float.MaxValue, float.MaxValue, default, null, SoundDuckingSetting.DoNotDuck, 0f, 1f);
            if (spinManager.slotdata.winLineCount == 1)
            {
                audioClipLength = lineSfx.length;
                SoundManager.PlaySFX(lineSfx, false, 0f, float.MaxValue, float.MaxValue, default, null, SoundDuckingSetting.OnlyDuckMusic, 0.2f, 1f);
            }
            else if (spinManager.slotdata.winLineCount >= 2 && spinManager.slotdata.winLineCount <= 4)
            {
                audioClipLength = lineWin2Sfx.length;
                SoundManager.PlaySFX(lineWin2Sfx, false, 0f, float.MaxValue, float.MaxValue, default, null, SoundDuckingSetting.OnlyDuckMusic, 0.2f, 1f);
            }
            else
            {
                audioClipLength = lineWin3Sfx.length;
                SoundManager.PlaySFX(lineWin3Sfx, false, 0f, float.MaxValue, float.MaxValue, default, null, SoundDuckingSetting.OnlyDuckMusic, 0.2f, 1f);
            }
        }
        public override void ShowBigWin()
        {
            bigWinContent.GetComponent<CustomBigWinRoom300>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }
    }
}
