/*
 * A clickable symbol in the pick game. Setup stores its grid location and a callback and registers
 * for pointer-up on the selectable, so each click calls back with this symbol and its location.
 * The other methods change its look by firing keyed events on the trigger handler, invoking the
 * UnityEvent set for a reveal result type, or choosing a sprite by free spin count. SetSelectable
 * turns clicking on or off through the selectable's interactable flag.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.SlotRoom6901;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom6901
{
    #region Pick Even Game Implementations

    public class PickOneSymbol : MonoBehaviour
    {
        #region Component refs
        [SerializeField]
        private SelectableEventReactor                                              selectComponent;
        [SerializeField]
        private Image                                                               imageComponent;
        [SerializeField]
        private GenericUnityEventTriggerHandler                                     eventTriggerer;

        [SerializeField]
        private Image freeSpinCountResultImage;

        [System.Serializable]
        public class FreeSpinCountImageSprite
        {
            public int spinCount;
            public Sprite sprite;
        }

        [SerializeField] private FreeSpinCountImageSprite[] freeSpinCountImageSprites;

        [System.Serializable]
        public class RevealResultEvent
        {
            public Room6901MysteryWildPresenter.RevealResultType resultType;
            public UnityEngine.Events.UnityEvent triggerEvent;
        }

        [SerializeField] 
        private System.Collections.Generic.List<RevealResultEvent> revealResultEvents;

        #endregion

        #region Callback Delegates

        /// <summary>
        /// Set by Setup and called with this instance and locationIndex on each pointer-up.
        /// </summary>
        private System.Action<PickOneSymbol, Vector2Int>                            clickedCallback;

        #endregion

        private Vector2Int                                                          locationIndex;
        public Vector2Int                                                           LocationIndex
        {
            get
            {
                return locationIndex;
            }
        }

        // Setup the callback and setup events
        public void Setup(Vector2Int locationIndex, System.Action<PickOneSymbol, Vector2Int> clickedCallback)
        {
            this.locationIndex                                                      = locationIndex;
            this.clickedCallback                                                    = clickedCallback;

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

        public void TriggerResultRevealEvent(Room6901MysteryWildPresenter.RevealResultType resultType)
        {
            // The first entry with a matching type is used; with no match Find returns null and
            // this throws, so every type passed here needs an entry.
            revealResultEvents.Find(x => x.resultType == resultType).triggerEvent.Invoke();
        }

        public void SetFakeItem(int id)
        {
            // For example, id 3 fires the key "SetFakeItem:3".
            eventTriggerer.TriggerEventWithKey("SetFakeItem:" + id);
        }

        public void SetFreeSpinCountImageSprite(int targetCount)
        {
            // Falls back to the first entry's sprite, so the array must not be empty; with counts
            // {5,10,15}, target 10 picks the second sprite and target 7 keeps the first.
            Sprite sprite = freeSpinCountImageSprites[0].sprite;

            for (int i = 0; i < freeSpinCountImageSprites.Length; i++)
            {
                if (freeSpinCountImageSprites[i].spinCount == targetCount)
                {
                    sprite = freeSpinCountImageSprites[i].sprite;
                }
            }

            freeSpinCountResultImage.sprite = sprite;
        }
        
        /// <summary>
        /// Both parameters are ignored; the click is forwarded with the stored location.
        /// </summary>
        private void OnSelectComponentClicked(SelectableEventReactor p1, params object[] p2)
        {
            clickedCallback(this, locationIndex);
        }
    }

    #endregion
}
