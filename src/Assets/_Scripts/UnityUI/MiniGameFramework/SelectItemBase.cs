/*
 * Base popup for games where the player picks a number of items from a fixed set. Pre-activation
 * draws the pick count from the randomer between the configured min and max, enables every item
 * and fires "Reset". Each pointer-up on an item marks and locks it, then calls the per-pick hook.
 * Once the count is reached, it collects the items never picked, locks all items and fires
 * NotSelected on each, and reports "LastItemSelected". It then schedules completion, which reports
 * its state and can hide the panel, and finally runs the last-pick hook.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame.RevealResult;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame
{
    public class SelectItemBase : PopOutPanel
    {
        [SerializeField]
        bool autoHide = true;
        [SerializeField]
        SelectableItem[] selectableItemReferences;
        [SerializeField]
        int minItemCountToSelect = 1;

        [SerializeField]
        int maxItemCountToSelect = 1;

        [SerializeField]
        float preCompleteDelay;
        [SerializeField]
        bool reportLastSelection;

        int itemCountToSelect;
        int totalSelectedItemCount;

        public int MinItemCountToSelect 
        {
            get { return minItemCountToSelect; }
        }

        public int MaxItemCountToSelect 
        {
            get { return maxItemCountToSelect; }
        }

        protected SelectableItem[] SelectableItemReferences 
        {
            get { return selectableItemReferences; }
        }

        public int ItemCountToSelect
        {
            get { return itemCountToSelect; }
        }

        protected virtual void Awake()
        {
            // register event 
            for(int i = 0; i < selectableItemReferences.Length; ++i)
            {
                // Registered once here. The click handler finds the item by its reactor, so only
                // items in this array respond.
                selectableItemReferences[i].RegisterEventCallback(SelectableEventReactor.EventType.OnPointerUp, OnSelectableItemClicked);
            }
        }

        protected override void ExecuteSetup(object[] parameters)
        {
            base.ExecuteSetup(parameters);
        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            base.ExecutePreActiveSetup(parameters);

            // Drawn again at each activation, so the pick count can differ between rounds.
            itemCountToSelect = randomer.Next(minItemCountToSelect, maxItemCountToSelect);
            totalSelectedItemCount = 0;

            for(int i = 0; i < selectableItemReferences.Length; ++i)
            {
                selectableItemReferences[i].SetInteractable(true);
                selectableItemReferences[i].FireState("Reset");
            }
        }

        protected override void ExecuteCompleted()
        {
            base.ExecuteCompleted();

            for(int i = 0; i < selectableItemReferences.Length; ++i)
            {
                selectableItemReferences[i].FireState("CleanUp");
            }
        }

        void OnSelectableItemClicked(SelectableEventReactor selectableItem)
        {
            int targetIndex = GetSelectableItemIndex(selectableItem);
            if(targetIndex == -1)
            {
                return;
            }

            SelectableItem targetReference = selectableItemReferences[targetIndex];

            // Example: with reportLastSelection on and three picks required, the third click sees
            // a count of 2 and fires Selected_Last. Earlier clicks fire Selected.
            targetReference.FireState((reportLastSelection &&
                                       totalSelectedItemCount >= itemCountToSelect - 1) ?
                                       "Selected_Last" :
                                       "Selected");

            // Locking before the final check keeps the clicked item out of the non-selected list
            // built below.
            targetReference.SetInteractable(false);

            // The hook runs before the count goes up, so at that point the count still equals the
            // number of earlier picks.
            OnSelectableItemClickedHandler(targetReference);

            ++totalSelectedItemCount;

            // Using >= also ends the round on the next click when UpdateItemRequiredCount has set
            // the target at or below the picks already made.
            if(totalSelectedItemCount >= itemCountToSelect)
            {
                List<SelectableItem> nonSelectedItems = new List<SelectableItem>();
                for(int i = 0; i < selectableItemReferences.Length; ++i)
                {
                    // This check has to come before the lock on the next line, because after the
                    // loop every item is non-interactable.
                    if(selectableItemReferences[i].IsInteractable())
                    {
                        nonSelectedItems.Add(selectableItemReferences[i]);
                    }
                    selectableItemReferences[i].SetInteractable(false);
                    selectableItemReferences[i].FireState("NotSelected");
                }

                ReportState("LastItemSelected");

                // Cancelling first leaves only one pending completion.
                CancelInvoke("SelectionCompleted");
                Invoke("SelectionCompleted", preCompleteDelay);

                OnLastSelectedItemClickedHandler(targetReference, nonSelectedItems);
            }
        }

        int GetSelectableItemIndex(SelectableEventReactor selectableItem)
        {
            for(int i = 0; i < selectableItemReferences.Length; ++i)
            {
                if(selectableItemReferences[i].EventReactor == selectableItem)
                {
                    return i;
                }
            }

            // A reactor that isn't in the list is made non-interactable, and the click is ignored.
            selectableItem.interactable = false;

            return -1;
        }

        void SelectionCompleted()
        {
            ReportState("SelectionCompleted");

            if(autoHide == true)
            {
                Hide();
            }
        }

        protected virtual void OnSelectableItemClickedHandler(SelectableItem selectableObject)
        {
        }

        protected virtual void OnLastSelectedItemClickedHandler(SelectableItem selectableObject, List<SelectableItem> nonSelectedItems)
        {
        }

        /// <summary>
        /// Sets the pick target directly. The next pre-activation draws a new value over it.
        /// </summary>
        public void UpdateItemRequiredCount(int targetValue)
        {
            itemCountToSelect = targetValue;
        }
    }
}
