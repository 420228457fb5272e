/*
 * Gives a selection game precomputed results. Just before the panel activates, an evaluator
 * produces one result entry per pick, plus results for items left unselected. Each click passes
 * the next entry to an overridable handler, so the n-th pick gets the n-th result whichever item
 * was clicked. After the last pick, an optional revealer goes through the remaining items on a
 * coroutine. It fires a state on each item and passes the matching unselected result to the
 * unselected handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame.RevealResult;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame
{
    public class RevealSelectionBase : SelectItemBase
    {
        [SerializeField]
        RevealResultEvaluator resultEvaluator;
        protected RevealResultEvaluator ResultEvaluator 
        {
            get { return resultEvaluator; }
        }

        [SerializeField]
        UnChoosenItemRevealer unChoosenItemRevealer;

        ResultProperties result;
        protected ResultProperties Result 
        {
            get { return result; }
        }

        /// <summary>
        /// Index of the next result entry to hand out. It is set to zero at each pre-activation.
        /// </summary>
        int resultIndex;

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void ExecuteSetup(object[] parameters)
        {
            base.ExecuteSetup(parameters);

            if(unChoosenItemRevealer != null)
            {
                // Routes revealed unpicked items into ExecuteUnselectedItemRevealResult, so
                // subclasses handle them by overriding that method.
                unChoosenItemRevealer.Setup(ExecuteUnselectedItemRevealResult);
            }
        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            base.ExecutePreActiveSetup(parameters);

            resultIndex = 0;
            string identifier;
            // Passes the chosen pick count, its min and max, and the item count, so the evaluator
            // can size both the selected and the unselected results.
            result = resultEvaluator.EvaluateResult
                (
                    new RevealResultEvaluator.CountProperties(
                            ItemCountToSelect,
                            MinItemCountToSelect,
                            MaxItemCountToSelect,
                            SelectableItemReferences.Length),
                    randomer,
                    parameters,
                    out identifier
                );

            if(unChoosenItemRevealer != null)
            {
                unChoosenItemRevealer.SetUnselectedResults(result.unSelectedResult);
            }
        }

        protected override void OnSelectableItemClickedHandler(SelectableItem selectedObject)
        {
            // resultIndex only moves forward here, so result.result needs at least as many entries
            // as there are picks.
            ExecuteSelectedItemRevealResult(selectedObject, result.result[resultIndex]);

            ++resultIndex;
        }

        protected override void OnLastSelectedItemClickedHandler(SelectableItem selectableObject, List<SelectableItem> nonSelectedItems)
        {
            base.OnLastSelectedItemClickedHandler(selectableObject, nonSelectedItems);

            if(unChoosenItemRevealer != null)
            {
                // The coroutine runs on this panel and so follows Unity's rule that coroutines
                // stop when their GameObject is deactivated or destroyed.
                unChoosenItemRevealer.Reveal(nonSelectedItems, this);                
            }
        }

        protected virtual void ExecuteSelectedItemRevealResult(SelectableItem selectedObject, object[] resultParameter)
        {
        }

        protected virtual void ExecuteUnselectedItemRevealResult(SelectableItem selectedObject, object[] resultParameter)
        {
        }

        [Serializable]
        public class UnChoosenItemRevealer
        {
            public bool enable;
            public float startDelay;
            public float interval;
            public List<object[]> unSelectedResults;
            public string notificationKey;

            List<SelectableItem> items;
            Action<SelectableItem, object[]> revealAction;

            public void Setup(Action<SelectableItem, object[]> revealAction)
            {
                this.revealAction = revealAction;
            }

            public void SetUnselectedResults(List<object[]> unSelectedResults)
            {
                this.unSelectedResults = unSelectedResults;
            }

            public void Reveal(List<SelectableItem> items, MonoBehaviour monoAuthority)
            {
                // When disabled, nothing is revealed and the stored item list is left as it was.
                if(enable == false)
                {
                    return;
                }
                this.items = items;

                monoAuthority.StartCoroutine(ExecuteRevealUnSelected());

            }

            IEnumerator ExecuteRevealUnSelected()
            {
                // Example: a start delay of 1 and an interval of 0.5 with three items reveal them
                // at about 1.5, 2.0 and 2.5 seconds. A zero start delay skips the first wait.
                if(startDelay != 0.0f)
                {
                    yield return new WaitForSeconds(startDelay);
                }

                for(int i = 0; i < items.Count; ++i)
                {
                    yield return new WaitForSeconds(interval);
                    items[i].FireState(notificationKey);

                    // Items beyond the end of the results list still get the notification state,
                    // but no result callback.
                    if(unSelectedResults != null && unSelectedResults.Count > i)
                    {
                        revealAction(items[i], unSelectedResults[i]);
                    }
                }
            }
        }
    }
}
