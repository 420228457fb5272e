/*
 * A pickable tile identified by a two-dimensional location: Setup stores that location and a
 * callback, then hooks pointer-up on the selectable so a click reports this tile and its location
 * back to the owner. The owner then toggles whether it can be picked, fires keyed or
 * result-specific visual events, and sets the sprite that shows a free-spin count. Setup has to
 * run before any click, because the callback is only stored there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom6900
{
    public class PickOneSymbol : MonoBehaviour
    {
        [SerializeField]
        private SelectableEventReactor selectComponent;

        [SerializeField]
        private Image imageComponent;

        [SerializeField]
        private GenericUnityEventTriggerHandler eventTriggerer;

        [SerializeField]
        private Image freeSpinCountResultImage;

        [SerializeField]
        private FreeSpinCountImageSprite[] freeSpinCountImageSprites;

        [SerializeField]
        private List<RevealResultEvent> revealResultEvents;

        public Vector2Int LocationIndex => locationIndex;

        private Action<PickOneSymbol, Vector2Int> clickedCallback;
        private Vector2Int locationIndex;

        public void Setup(Vector2Int locationIndex, Action<PickOneSymbol, Vector2Int> clickedCallback)
        {
            this.locationIndex = locationIndex;
            this.clickedCallback = clickedCallback;

            selectComponent.RegisterEventCallback(SelectableEventReactor.EventType.OnPointerUp,
                OnSelectComponentClicked);
        }

        public void SetSelectable(bool selectable)
        {
            selectComponent.interactable = selectable;
        }

        public void TriggerEvent(string key)
        {
            eventTriggerer.TriggerEventWithKey(key);
        }

        public void TriggerResultRevealEvent(Room6900MysteryWildPresenter.RevealResultType resultType)
        {
            // The first entry whose result type matches is invoked, so any later entry with the
            // same type is ignored.
            revealResultEvents.Find(x => x.resultType == resultType).triggerEvent.Invoke();
        }

        public void SetFakeItem(int id)
        {
            // The id is appended to a fixed prefix to form the key, so id 3 triggers
            // "SetFakeItem:3".
            eventTriggerer.TriggerEventWithKey("SetFakeItem:" + id);
        }
        public void SetFreeSpinCountImageSprite(int targetCount)
        {
            // Falls back to the first entry's sprite when no count matches; the loop keeps the
            // last match, so with duplicate counts the later entry wins.
            Sprite targetSprite = freeSpinCountImageSprites[0].sprite;

            for (int i = 0; i < freeSpinCountImageSprites.Length; i++)
            {
                if (freeSpinCountImageSprites[i].spinCount != targetCount)
                {
                    continue;
                }

                targetSprite = freeSpinCountImageSprites[i].sprite;
            }

            freeSpinCountResultImage.sprite = targetSprite;
        }

        private void OnSelectComponentClicked(SelectableEventReactor p1, object[] p2)
        {
            // The event arguments are ignored; only this tile and its stored location are passed
            // on.
            clickedCallback.Invoke(this, locationIndex);
        }

        [Serializable]
        public class FreeSpinCountImageSprite
        {
            public int spinCount;
            public Sprite sprite;
        }

        [Serializable]
        public class RevealResultEvent
        {
            public Room6900MysteryWildPresenter.RevealResultType resultType;
            public UnityEvent triggerEvent;
        }
    }
}
