/*
 * Positions a flat array of lock overlay objects over every reel cell once at startup and hides
 * them, so other code can later show or hide the overlay for a given reel and row. Start finds the
 * scene's reel spin manager and slot machine before placing the overlays, because the placement
 * reads reel symbols and the row count from them. All lookups use the same index, reel times row
 * count plus row.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class Room2900StickySymbol : MonoBehaviour
    {
        /// <summary>
        /// Reel-major order: with 3 rows, reel 2 row 1 is index 2 * 3 + 1 = 7.
        /// </summary>
        public GameObject[] lockedSymbol;

        private ReelSpinManager spinManager = null;
        private SlotMachineCore currentSlotMachine = null;

        private void Start()
        {
            spinManager = FindObjectOfType<ReelSpinManager>();
            currentSlotMachine = FindObjectOfType<SlotMachineCore>();

            SetLockSymbolPosition();
        }

        void Update()
        {
        }

        void SetLockSymbolPosition()
        {
            // only set once and stick;
            float originalZ = lockedSymbol[0].transform.localPosition.z;
            for (int i=0;i<spinManager.slotReelsObject.Length;i++)
            {
                ReelManagerV3 currentReelManager = spinManager.slotReelsObject[i].GetComponent<ReelManagerV3>();

                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    // The first index past the array ends the whole placement, so reels beyond the
                    // array length get no overlay.
                    if((i * currentSlotMachine.Rows()) + j >= lockedSymbol.Length)
                    {
                        return;
                    }

                    // stick symbol to any symbol;
                    Transform currentLock = lockedSymbol[(i * currentSlotMachine.Rows()) + j].transform;
                    // The overlay takes the symbol's world position, then its local z is reset to
                    // the first overlay's starting z so overlays keep their own depth.
                    currentLock.position = currentReelManager.GetSymbol(j).transform.position;
                    currentLock.localPosition = new Vector3(currentLock.localPosition.x, currentLock.localPosition.y, originalZ);

                    // Overlays start hidden after placement.
                    ShowSymbol(i, j, false);
                }
            }
        }

        public void ShowSymbol(int reelIndex, int rowPosition, bool isShow)
        {
            lockedSymbol[(reelIndex * currentSlotMachine.Rows()) + rowPosition].SetActive(isShow);
        }

        public bool isShow(int reelIndex, int rowPosition)
        {
            return lockedSymbol[(reelIndex * currentSlotMachine.Rows()) + rowPosition].activeSelf;
        }
    }
}
