/*
 * Shows an extra-wild overlay on a reel column once every visible row of that reel holds the
 * wildSymbol id. CheckAndOpen tests a reel and activates that column's reel object. A coroutine
 * then plays the show sound, turns on the effect object and, 0.36 seconds later, the icon object.
 * The three GameObject arrays are indexed by column. Init, CancelWildTween and OnDisable switch
 * all of them off. The row count, slot machine and audio manager are looked up once in Awake.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Room5900_ExtraWild : MonoBehaviour
    {
        [Header("Properties")]
        public int wildSymbol = 801301;

        [Tooltip("This is Extra Wild. Revamp Expandable wild to handle single Extra Wild only.")]
        [Header("Extra Wild")]
        public GameObject[] extraWildReelObject;

        public GameObject[] extraWildIconReel;
        public GameObject[] extraWildIconEffectReel;

        public bool isBothWay;
        public bool isFixedPosExpand;
        public bool playAnimationBeforeExpend;
        public int rowToExpand;

        public float fixedPositionDelta = 0.6f;
        public float SymbolAnimationDuration = 2f;

        public AudioClip expandWildSfx;
        public AudioClip showWildSfx;

        private int row;
        private SlotMachineCore currentSlotMachine;
        private GameAudioManager audioManager;

        private bool isCheckAndActive = false;

        //save the position we already show extra wild effect.
        private int[] isCheckAndActivePos;

        private void Awake()
        {
            currentSlotMachine = FindObjectOfType<SlotMachineCore>();
            // Row count is cached here, so IsThisExpandableWildReel checks as many rows as the
            // machine had at wake time.
            row = currentSlotMachine.Rows();
            audioManager = FindObjectOfType<GameAudioManager>();
            isCheckAndActivePos = new int[currentSlotMachine.Cols()];
        }

        private void OnDisable()
        {
            CancelWildTween();
        }

        public void Init()
        {
            DisableExtraWildReel();
        }

        public void DisableExtraWildReel()
        {
            // Every entry of all three arrays is switched off, not only the columns that were
            // opened.
            for (var i = 0; i < extraWildReelObject.Length; i++)
            {
                extraWildReelObject[i].SetActive(false);
            }

            for (var i = 0; i < extraWildIconReel.Length; i++)
            {
                extraWildIconReel[i].SetActive(false);
            }

            for (var i = 0; i < extraWildIconEffectReel.Length; i++)
            {
                extraWildIconEffectReel[i].SetActive(false);
            }
        }

        public bool IsThisExpandableWildReel(GameObject slotReelObject, int reelColumn)
        {
            // Starts true and ANDs in each row, so a single non-wild row makes the result false.
            // With zero rows the reel counts as all wild.
            bool isWin = true;
            for (var j = 0; j < row; j++)
            {
                isWin = isWin && slotReelObject.GetComponent<ReelManager>().GetSlotIconManagerOnRow(j).Icon == wildSymbol;
            }
            return isWin;
        }

        public void CheckAndOpen(GameObject slotReelObject, int reelColumn)
        {
            if (!IsThisExpandableWildReel(slotReelObject, reelColumn))
                return;

            // reelColumn indexes all three arrays directly, so each array needs an entry for every
            // column that can be checked.
            extraWildReelObject[reelColumn].SetActive(true);

            // The overlay object is shown at once; the effect and icon follow in the coroutine.
            StartCoroutine(StarExtraWildEffect(reelColumn));
        }

        private IEnumerator StarExtraWildEffect(int reelColumn)
        {
            audioManager.PlaySfx(showWildSfx);
            extraWildIconEffectReel[reelColumn].SetActive(true);
            // The effect plays alone for 0.36 seconds before the wild icon appears over it.
            yield return new WaitForSeconds(0.36f);
            extraWildIconReel[reelColumn].SetActive(true);
        }

        public void CancelWildTween()
        {
            // FindObjectOfType in Awake can leave audioManager null, so the stop is guarded. The
            // reel objects are switched off either way.
            if (audioManager != null)
                audioManager.StopExpandableWildSfx();
            DisableExtraWildReel();
        }
    }
}
