/*
 * Shows locked-symbol overlays on a five-reel grid by turning per-cell GameObjects on and off. An
 * active overlay counts as locked, and the reel checks read that state back.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Game
{
    public class Room500LockedIcon : MonoBehaviour
    {
        public GameObject[] reel1, reel2, reel3, reel4, reel5;
        GameObject[][] reelGroup;
        SlotMachineCore currentSlotMachine;
        /// <summary>
        /// FindObjectOfType must run before UnlockedAllIcons, which reads Rows() from the found
        /// machine.
        /// </summary>
        void Awake()
        {
            currentSlotMachine = FindObjectOfType<SlotMachineCore>();
            reelGroup = new GameObject[][]
            {
                reel1,
                reel2,
                reel3,
                reel4,
                reel5
            };
            UnlockedAllIcons();
        }

        /// <summary>
        /// groupIndex picks the reel (0 to 4) and row picks the cell. The animation clip is named
        /// by the decimal icon code, so code 7 plays clip "7".
        /// </summary>
        public void LockIcon(int groupIndex, int row, int iconCode)
        {
            reelGroup[groupIndex][row].SetActive(true);
            reelGroup[groupIndex][row].GetComponent<tk2dSpriteAnimator>().Play(iconCode.ToString());
        }

        /// <summary>
        /// Each reel array must hold at least Rows() entries. Cells beyond that are left untouched.
        /// </summary>
        public void UnlockedAllIcons()
        {
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                reel1[i].SetActive(false);
                reel2[i].SetActive(false);
                reel3[i].SetActive(false);
                reel4[i].SetActive(false);
                reel5[i].SetActive(false);
            }
        }

        // whether any reel has all its symbols locked
        public bool isReelWithAllLockedSymbols()
        {
            // Stops at the first reel that is fully locked.
            for (int i = 0; i < reelGroup.Length; i++)
            {
                if (isReelWithAllLockedSymbols(i))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// An overlay counts as locked only while its own activeSelf flag is set. A reel array with
        /// no entries returns true.
        /// </summary>
        public bool isReelWithAllLockedSymbols(int reelIndex)
        {
            GameObject[] currentReel = reelGroup[reelIndex];
            bool isAllLocked = true;
            for (int i = 0; i < currentReel.Length; i++)
            {
                if (!currentReel[i].activeSelf)
                {
                    return false;
                }
            }
            return isAllLocked;
        }

    }
}
