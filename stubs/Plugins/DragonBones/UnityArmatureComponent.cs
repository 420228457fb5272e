// Stand-in for the DragonBones plug-in's UnityArmatureComponent: an armature whose animation advances each frame of
// the engine's loop and whose events (EventObject.COMPLETE) go to the listeners added for them; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    public class UnityArmatureComponent : MonoBehaviour
    {
        public UnityDragonBonesData unityData = new UnityDragonBonesData();
        [SerializeField] int _sortingOrder;
        Animation animationValue;
        readonly Dictionary<string, ListenerDelegate<EventObject>> listeners = new Dictionary<string, ListenerDelegate<EventObject>>();

        public new Animation animation => animationValue ?? (animationValue = new Animation(this));
        public int sortingOrder { get => _sortingOrder; set => _sortingOrder = value; }

        public void AddDBEventListener(string type, ListenerDelegate<EventObject> listener) =>
            listeners[type] = listeners.TryGetValue(type, out var l) ? l + listener : listener;

        public void RemoveDBEventListener(string type, ListenerDelegate<EventObject> listener)
        {
            if (listeners.TryGetValue(type, out var l)) listeners[type] = l - listener;
        }

        internal void Dispatch(string type, AnimationState state)
        {
            if (listeners.TryGetValue(type, out var l) && l != null)
                l(type, new EventObject { animationState = state });
        }

        void Update() => animation.Advance(Time.deltaTime);
    }
}
