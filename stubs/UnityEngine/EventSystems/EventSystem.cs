// Stand-in for Unity's EventSystem: the current selection, raycasts over the active raycasters; no pointer device.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        static EventSystem currentValue;
        GameObject selected;
        bool selecting;

        /// <summary>The active event system; as a scene would hold one, one is made when none is there.</summary>
        public static EventSystem current
        {
            get
            {
                if (currentValue == null) currentValue = systems.Find(s => s != null);
                if (currentValue == null) currentValue = new GameObject("EventSystem").AddComponent<EventSystem>();
                return currentValue;
            }
            set => currentValue = value;
        }
        /// <summary>The active event system if there is one, without making one.</summary>
        internal static EventSystem existing => currentValue != null ? currentValue : systems.Find(s => s != null);

        public GameObject currentSelectedGameObject => selected;
        public bool alreadySelecting => selecting;
        public bool isFocused => true;

        protected override void OnEnable() { base.OnEnable(); systems.Add(this); if (currentValue == null) currentValue = this; }
        protected override void OnDisable() { systems.Remove(this); if (currentValue == this) currentValue = null; base.OnDisable(); }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selecting) { Debug.LogError("Attempting to select " + selected + " while already selecting an object."); return; }
            selecting = true;
            if (selected != this.selected)
            {
                ExecuteEvents.Execute(this.selected, pointer, ExecuteEvents.deselectHandler);
                this.selected = selected;
                ExecuteEvents.Execute(this.selected, pointer, ExecuteEvents.selectHandler);
            }
            selecting = false;
        }

        /// <summary>Hits of every active raycaster at the pointer's position, the top-most first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (BaseRaycaster r in BaseRaycaster.all.ToArray())
                if (r != null && r.IsActive()) r.Raycast(eventData, raycastResults);
            raycastResults.Sort((a, b) => b.sortingOrder != a.sortingOrder ? b.sortingOrder.CompareTo(a.sortingOrder) : b.depth.CompareTo(a.depth));
        }

        /// <summary>There is no pointer device, so no pointer is ever over an object.</summary>
        public bool IsPointerOverGameObject() => false;
        public bool IsPointerOverGameObject(int pointerId) => false;
    }
}
