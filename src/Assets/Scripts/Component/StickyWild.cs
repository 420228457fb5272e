/*
 * Drives an expanding sticky wild reel and the per-row overlays that mark locked symbols. Overlays
 * live in five column arrays, switched on by LockSymbol and cleared by UnlockedAllSymbol or
 * ResetWildReel. ShowWildReel starts timed delayed calls: after one second the target shakes,
 * after another the expand animation, frame and vibration play, and two seconds later the fire
 * frame fades in and the shake stops. CheckAndPlayStickyWildAnimation then plays the win animation
 * only for a winning reel inside the winning run.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Component
{
    public class StickyWild : MonoBehaviour
    {
        [Header("Sticky Wild")]
        [Tooltip("This is Sticky Wild Component")]
        public GameObject[] stickyWildReelObject;

        public GameObject[] reel1;
        public GameObject[] reel2;
        public GameObject[] reel3;
        public GameObject[] reel4;
        public GameObject[] reel5;

        public GameObject[] whiteGlow;
        public GameObject[] animatedExpandableWild;
        public GameObject wildReelFrame;

        /// <summary>
        /// Index 0 to 4 maps to reel1 through reel5, letting column-based methods address overlays
        /// by number.
        /// </summary>
        GameObject[][] reelGroup;

        SlotMachineCore currentSlotMachine;
        GameAudioManager audioManager;
        /// <summary>
        /// Shared with PlayStickyWildShow two seconds later; a second ShowWildReel inside that
        /// window moves the expand to the newer reel.
        /// </summary>
        int reelColumn;

        [Header("Shake Effect")]
        public float shakeX = -0.01f;
        public float shakeY = 0.01f;
        public float shakeTime = 0.2f;

        public GameObject objectToShake;

        [Header("Properties")]
        public int wildSymbol = 801301;
        public bool isBothWay = false;
        int stickyWildTween;

        void Awake()
        {
            currentSlotMachine = FindObjectOfType<SlotMachineCore>();
            audioManager = FindObjectOfType<GameAudioManager>();
            reelGroup = new GameObject[][] { reel1, reel2, reel3, reel4, reel5 };
            // Runs after currentSlotMachine is found, because UnlockedAllSymbol reads Rows(); each
            // reel array needs at least that many entries.
            UnlockedAllSymbol();
        }

        private void OnDisable()
        {
            LeanTween.cancel(stickyWildTween);
        }

        public void Init()
        {
            // Sets every overlay to y 0 and z -0.1, keeping x and skipping nulls; the length comes
            // from reel1, so reel2 to reel5 must be as long.
            for (int j = 0; j < reel1.Length; ++j)
            {
                if(reel1[j] != null)
                    reel1[j].transform.localPosition = new Vector3(reel1[j].transform.localPosition.x, 0f, -0.1f);
                if (reel2[j] != null)
                    reel2[j].transform.localPosition = new Vector3(reel2[j].transform.localPosition.x, 0f, -0.1f);
                if (reel3[j] != null)
                    reel3[j].transform.localPosition = new Vector3(reel3[j].transform.localPosition.x, 0f, -0.1f);
                if (reel4[j] != null)
                    reel4[j].transform.localPosition = new Vector3(reel4[j].transform.localPosition.x, 0f, -0.1f);
                if (reel5[j] != null)
                    reel5[j].transform.localPosition = new Vector3(reel5[j].transform.localPosition.x, 0f, -0.1f);
            }
            DisableStickyWildReel();
        }

        /// <summary>
        /// Hides each wild reel and returns it to the idle wildSymbol clip at zero alpha; whiteGlow
        /// and animatedExpandableWild must be as long as stickyWildReelObject.
        /// </summary>
        public void DisableStickyWildReel()
        {
            for(int i = 0; i < stickyWildReelObject.Length; ++i)
            {
                stickyWildReelObject[i].SetActive(false);
                animatedExpandableWild[i].transform.Find("frame")?.gameObject.SetActive(false);
                animatedExpandableWild[i].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol.ToString());
                wildReelFrame.SetActive(false);
                wildReelFrame.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);
                whiteGlow[i].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
                animatedExpandableWild[i].GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);
            }
        }

        /// <summary>
        /// Example: LockSymbol(2, 1, 801301) shows reel3[1] playing clip "801301".
        /// </summary>
        public void LockSymbol(int groupIndex, int row, int iconCode)
        {
            reelGroup[groupIndex][row].SetActive(true);
            reelGroup[groupIndex][row].GetComponent<tk2dSpriteAnimator>().Play(iconCode + "");
        }

        public void UnlockedAllSymbol()
        {
            for (int s = 0; s < currentSlotMachine.Rows(); ++s)
            {
                reel1[s].SetActive(false);
                reel2[s].SetActive(false);
                reel3[s].SetActive(false);
                reel4[s].SetActive(false);
                reel5[s].SetActive(false);
            }
        }

        /// <summary>
        /// True only when every overlay in the column is active; an empty column returns true.
        /// </summary>
        public bool isReelWithAllLockedSymbols(int reelIndex)
        {
            GameObject[] groupedReel = reelGroup[reelIndex];
            bool isGroupedReelLocked = true;
            for (int i = 0; i < groupedReel.Length; ++i)
            {
                if (groupedReel[i].activeSelf == false)
                    return false;
            }
            return isGroupedReelLocked;
        }

        public void ShowWildReel(int reel)
        {
            reelColumn = reel;
            stickyWildReelObject[reel].SetActive(true);

            animatedExpandableWild[reel].GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);

            LeanTween.delayedCall(gameObject, 1f, PlayStickyWildStart);
        }

        void PlayStickyWildStart()
        {
            // setLoopClamp restarts the move each shakeTime, so offsets -0.01 and +0.01 every 0.2
            // s jolt repeatedly until StopShakeEffect cancels all tweens on objectToShake.
            stickyWildTween = LeanTween.move(objectToShake, new Vector3(objectToShake.transform.position.x + shakeX,
                                                            objectToShake.transform.position.y + shakeY, objectToShake.transform.position.z), shakeTime).setLoopClamp().id;

            audioManager.EnvironmentSfx(audioManager.clip.freeSpinShake);

            LeanTween.delayedCall(gameObject, 1f, PlayStickyWildShow);
        }

        void PlayStickyWildShow()
        {
            animatedExpandableWild[reelColumn].transform.Find("frame")?.gameObject.SetActive(true);

            audioManager.PlaySfx(audioManager.clip.showExpandedWild, null);

            Handheld.Vibrate();

            animatedExpandableWild[reelColumn].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol + "-Expand");

            LeanTween.delayedCall(gameObject, 2f, ShowFireEffect);
            LeanTween.delayedCall(gameObject, 2f, StopShakeEffect);
        }

        /// <summary>
        /// Fades the fire frame in over one second; DisableStickyWildReel hides it and zeroes its
        /// alpha.
        /// </summary>
        void ShowFireEffect()
        {
            wildReelFrame.SetActive(true);
            LeanTween.value(wildReelFrame, 0f, 1f, 1f).setOnUpdate((float val) => {
                wildReelFrame.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, val);
            });                     
        }

        public void ResetWildReel()
        {
            Init();
            UnlockedAllSymbol();
        }

        void StopShakeEffect()
        {
            LeanTween.cancel(objectToShake);
        }

        /// <summary>
        /// A reel counts when its index is at most totalWinOfAKind: 3 accepts reels 0 to 3 and
        /// rejects 4. On both-way machines the mirrored index also counts, so with 5 columns reel 4
        /// mirrors to 0 and passes.
        /// </summary>
        bool IsPartOfWinSequence(int reelIndex)
        {
            bool isPartOfWin = true;

            //check if it's in between totalWinOfAKind
            isPartOfWin = isPartOfWin && currentSlotMachine.spinManager.slotdata.totalWinOfAKind >= reelIndex;

            if(isBothWay)
            {
                //Check Backwards only if slotmachine is bothway
                int reverseColIndex = currentSlotMachine.Cols() - 1 - reelIndex;
                isPartOfWin = isPartOfWin || reverseColIndex <= currentSlotMachine.spinManager.slotdata.totalWinOfAKind;

                Debug.Log("totalWinOfAKind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "\nreverseColIndex: " + reverseColIndex + "\nisPartOfWin: " + isPartOfWin);
            }

            return isPartOfWin;
        }

        /// <summary>
        /// Needs a positive totalWin as well as a reel inside the win; otherwise only the frame is
        /// turned off.
        /// </summary>
        public void CheckAndPlayStickyWildAnimation(int reel)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWin > 0 && IsPartOfWinSequence(reel))
            {
                audioManager.PlaySfx(audioManager.clip.animateExpandedWild, null);
                //Collect Expanded Reel
                animatedExpandableWild[reel].transform.Find("frame")?.gameObject.SetActive(true);

                animatedExpandableWild[reel].GetComponent<tk2dSpriteAnimator>().Play(wildSymbol + "-AnimateExpandable");
            }
            else
            {
                animatedExpandableWild[reel].transform.Find("frame")?.gameObject.SetActive(false);
            }
        }
    }
}
