/*
 * Runs the win display for a second machine's lines. Each hit icon is moved forward with its
 * "frame" child shown, and the payout is written per line. A five-of-a-kind win gets a scale
 * effect and a particle object, and the returned delay makes the spin manager wait until the
 * effect ends. Frames and offsets are cleared by ResetWinningSymbols and
 * StopAllAdditionalIconAnimation before the next round.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Model;
namespace ValbeTia.SlotMachine
{
    public class NamiLineManager : LineManagerV2
    {
        public GameObject masterLine;
        public GameObject reelObject;
        public GameObject fiveOfKind_Particle;

        protected override void Awake()
        {
            base.Awake();
            // The particle object starts hidden and is shown only while FiveOfKindAnimation runs.
            fiveOfKind_Particle.SetActive(false);
        }

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            // The payout is placed at the third entry of this line's row in lineReference, with
            // the coins cast to int.
            payout.DisplayPayoutAt(lineReference[winningLine.Line][2], (int)winningLine.CoinWon);
        }
        protected override void DisableAllLines()
        {
            OnCleanUp();

            base.DisableAllLines();
        }

        public override void ResetWinningSymbols()
        {
            for (int col = 0; col < currentSlotMachine.Cols(); col++)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); row++)
                {
                    // Each grid cell must have a child named "frame"; otherwise Find returns null
                    // and this line throws.
                    reels[col][row].transform.Find("frame").gameObject.SetActive(false);
                }
            }
        }

        protected override float WinlineShowDelay()
        {
            return 4f;
        }

        public override void ResetLineChecking()
        {
            ResetWinningSymbols();
            base.ResetLineChecking();
        }

        protected override void StopAllAdditionalIconAnimation()
        {
            // FindObjectsOfType searches the whole scene, so every SlotIconManager in it is moved
            // back to OriginalPosition and has its frame hidden.
            foreach (SlotIconManager slotIconManager in FindObjectsOfType<SlotIconManager>())
            {
                slotIconManager.transform.localPosition = slotIconManager.OriginalPosition;
                Transform frame = slotIconManager.transform.Find("frame");
                if (frame != null)
                {
                    frame.gameObject.SetActive(false);
                }
            }
        }

        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            foreach (SlotIconManager iconManager in iconList)
            {
                float zOffset = -1f;
                // The offset is measured from OriginalPosition, so calling this again does not
                // push the icon further.
                iconManager.transform.localPosition = iconManager.OriginalPosition + Vector3.forward * zOffset;

                // Icons 1 and 4 are moved forward but get no frame. Unlike the other line manager,
                // the frame animator is not restarted here.
                if (iconManager.Icon != 1 && iconManager.Icon != 4)
                {
                    Transform frame = iconManager.transform.Find("frame");
                    if (frame != null)
                    {
                        frame.gameObject.SetActive(true);
                    }
                }
            }
        }

        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            // Returns 0 unless exactly five of a kind won and fiveOfKind is assigned.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }
            return 0f;
        }

        protected override float FiveOfKindAnimation()
        {
            fiveOfKind_Particle.SetActive(true);
            // The object scales up over 0.5 seconds and starts shrinking 1.5 seconds after this
            // call, taking another 0.5 seconds. That is why 2 seconds is returned as the delay
            // before the count-up.
            LeanTween.scale(fiveOfKind, new Vector3(0.25f, 0.25f, 0.25f), 0.5f).setEase(LeanTweenType.easeSpring);
            LeanTween.delayedCall(1.5f, () =>
            {
                LeanTween.scale(fiveOfKind, Vector3.zero, 0.5f).setEase(LeanTweenType.easeSpring);
                fiveOfKind_Particle.SetActive(false);
            });
            return 2f;
        }
    }
}
