/*
 * A reveal-selection game where each pick's result is a set of string keys that drive category
 * groups, numeric events and state reports. Pre-activation resets every item and every category
 * group. Each selected result is passed to the item twice: once with no prefix and once with a
 * "Selected:" prefix. The category whose key equals the first entry is then advanced. Any key
 * containing a configured prefix is parsed to an int and raised as an event. Items revealed later
 * as unselected get only the unprefixed handling.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using ValbeTia.SlotMachine.UnityUI.Utils;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame
{
    public class MultipleSelectionGame : RevealSelectionBase
    {
        [SerializeField]
        CategoryControlReference[] categoryControlReferences;
        [SerializeField]
        PrefixNumberEventReference[] prefixNumberEventReferences;

        protected override void ExecuteSetup(object[] parameters)
        {
            base.ExecuteSetup(parameters);
        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            base.ExecutePreActiveSetup(parameters);

            for(int i = 0; i < SelectableItemReferences.Length; ++i)
            {
                SelectableItemReferences[i].FireState("Reset");
            }

            for(int i = 0; i < categoryControlReferences.Length; ++i)
            {
                // Each group reports Reset, has its index tracker reset, then notifies Reset,
                // before new picks advance it with NotifyNext.
                categoryControlReferences[i].groupHelper.ReportState("Reset");
                categoryControlReferences[i].groupHelper.ResetIndexTracker();
                categoryControlReferences[i].groupHelper.NotifyAll("Reset");
            }
        }

        protected override void ExecuteSelectedItemRevealResult(SelectableItem selectedObject, object[] resultParameter)
        {
            base.ExecuteSelectedItemRevealResult(selectedObject, resultParameter);

            string targetKey = resultParameter[0] as string;

            // The empty and "Selected:" prefix arguments let the item react both to the plain
            // result keys and to a selection-specific variant.
            selectedObject.HandleResultParameters(resultParameter, "");
            selectedObject.HandleResultParameters(resultParameter, "Selected:");

            //notify the category control reference
            for(int i = 0; i < categoryControlReferences.Length; ++i)
            {
                // Only the first category whose key equals the result's first entry is advanced.
                if(categoryControlReferences[i].groupKey == targetKey)
                {
                    categoryControlReferences[i].groupHelper.NotifyNext(targetKey);
                    break;
                }
            }

            // Every result entry is checked against every prefix reference. Example: prefix
            // "Bonus" with key "Bonus5" leaves "5" once the prefix is removed, and the event is
            // raised with 5. A key like "BonusX" logs an error instead.
            for(int i = 0; i < prefixNumberEventReferences.Length; ++i)
            {
                var targetReference = prefixNumberEventReferences[i];
                for(int j = 0; j < resultParameter.Length; ++j)
                {
                    string key = resultParameter[j] as string;
                    if(key.Contains(targetReference.prefixKey))
                    {
                        // Replace removes every occurrence of the prefix, not only the leading
                        // one, before parsing.
                        string parsedValueSubset = key.Replace(targetReference.prefixKey, "");
                        int parsedValue = 0;
                        if(int.TryParse(parsedValueSubset, out parsedValue))
                        {
                            targetReference.triggerEvent.Invoke(parsedValue);
                        }
                        else
                        {
                            Debug.LogError("" + gameObject.name + " -> MultipleSelectionGame -> ExecuteSelectedItemRevealResu: detected prefix event, but subset unable to convert to int!");
                        }
                    }
                }
            }

            // After the category and numeric notifications, the first result entry is reported as
            // the panel state.
            ReportState(targetKey);
        }

        protected override void ExecuteUnselectedItemRevealResult(SelectableItem selectedObject, object[] resultParameter)
        {
            base.ExecuteUnselectedItemRevealResult(selectedObject, resultParameter);

            string targetKey = resultParameter[0] as string;
            selectedObject.HandleResultParameters(resultParameter, "");
        }

        [Serializable]
        public class CategoryControlReference
        {
            /// <summary>
            /// Compared with the first entry of a selected item's result.
            /// </summary>
            public string groupKey;
            public GenericUnityEventObjectGroupHelper groupHelper;
        }

        [Serializable]
        public class IntEvent: UnityEvent<int>{}

        [Serializable]
        public class PrefixNumberEventReference
        {
            /// <summary>
            /// Searched for in each result key and removed from matching keys. What remains must
            /// parse as an int.
            /// </summary>
            public string prefixKey;
            public IntEvent triggerEvent;
        }
    }
}
