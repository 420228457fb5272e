/*
 * Raises a reel symbol's SpriteRenderer sorting order while it is highlighted and drops it back to
 * its load-time order, raising UnityEvents on each change. Symbol state callbacks drive it.
 * Activation or a hit holds the highlight, a reveal can hold it only for hitDuration through a
 * coroutine, and the remaining states restore the default. doingHitHighlight and hitHighlightCr
 * track that timed highlight so later states can cancel it or leave it running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{

    public class SpriteBasedSymbolObjectHighlightOrderSetHelper : MonoBehaviour
    {
        [SerializeField]
        private ReelObjectSymbol symbolObject;
        [SerializeField]
        private SpriteRenderer spriteComponent;
        [SerializeField]
        private int targetHighlightOrder;

        [SerializeField]
        private bool highlightOnReveal;
        [SerializeField]
        private bool highlightOnCrucialReveal;
        [SerializeField]
        private float hitDuration;

        [SerializeField]
        private IntEvent onHighlightLayerUpdated;
        [SerializeField]
        private UnityEngine.Events.UnityEvent onHighlight;
        [SerializeField]
        private UnityEngine.Events.UnityEvent onStopHighlight;



        private int defaultOrder;

        private bool doingHitHighlight;
        private Coroutine hitHighlightCr;

        void Awake()
        {
            if (symbolObject == null) { symbolObject = GetComponent<ReelObjectSymbol>(); }
            if (spriteComponent == null) { spriteComponent = GetComponent<SpriteRenderer>(); }

            defaultOrder = spriteComponent.sortingOrder;

            symbolObject.RegisterCallback(OnStateChange);
        }

        private void OnStateChange(ReelObjectSymbol symbolObj, ReelSymbolState state)
        {
            // A lasting highlight replaces any timed one, so the pending coroutine is stopped
            // before it can drop the order back.
            if (state == ReelSymbolState.Activate || state == ReelSymbolState.HitOn)
            {
                if (doingHitHighlight)
                {
                    if (hitHighlightCr != null) { StopCoroutine(hitHighlightCr); }
                    doingHitHighlight = false;
                }

                SetSortingOder(targetHighlightOrder);

                if (onHighlight != null) { onHighlight.Invoke(); }
            }
            else if((highlightOnReveal && state == ReelSymbolState.OnReveal) || (highlightOnCrucialReveal && state == ReelSymbolState.RevealOnCrucialReel))
            {
                SetSortingOder(targetHighlightOrder);

                if (onHighlight != null) { onHighlight.Invoke(); }

                // A zero hitDuration starts no timer and leaves doingHitHighlight unchanged, so
                // the highlight stays until a later state reaches the restore branch.
                if (hitDuration != 0)
                {
                    if (hitHighlightCr != null) { StopCoroutine(hitHighlightCr); }
                    doingHitHighlight = true;
                    hitHighlightCr = StartCoroutine(PostHitResumeHighlightOrder());
                }
            }
            else if(!doingHitHighlight || state == ReelSymbolState.StartSpin || state == ReelSymbolState.Generated || state == ReelSymbolState.Destroyed)
            {
                // States reach here when nothing is timed, or when they are StartSpin, Generated
                // or Destroyed, which restore even during a timed highlight. Other states arriving
                // while the timer runs leave the order raised.
                SetSortingOder(defaultOrder);

                if (onStopHighlight != null) { onStopHighlight.Invoke(); }
            }
        }

        IEnumerator PostHitResumeHighlightOrder()
        {
            yield return new WaitForSeconds(hitDuration);
            // This runs once, hitDuration seconds after the reveal. If the highlight is still
            // marked as timed, it restores the load-time order, fires onStopHighlight and clears
            // the mark.
            if (doingHitHighlight)
            {
                spriteComponent.sortingOrder = defaultOrder;

                SetSortingOder(defaultOrder);

                if (onStopHighlight != null) { onStopHighlight.Invoke(); }
                doingHitHighlight = false;
            }
        }

        private void SetSortingOder(int targetIndex)
        {
            spriteComponent.sortingOrder = targetIndex;

            if (onHighlightLayerUpdated != null) { onHighlightLayerUpdated.Invoke(targetIndex); }
        }

    }
}
