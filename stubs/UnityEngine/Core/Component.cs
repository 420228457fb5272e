// Stand-in for Unity's Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectValue;
        internal bool awoken, started, enableCalled;
        public GameObject gameObject => gameObjectValue;
        public Transform transform => gameObjectValue?.transform;
        public override string name { get => gameObjectValue?.name; set { if (gameObjectValue != null) gameObjectValue.name = value; } }
        public string tag { get => gameObjectValue.tag; set => gameObjectValue.tag = value; }
        public bool CompareTag(string t) => gameObjectValue.CompareTag(t);

        public Component GetComponent(Type type) => gameObjectValue.GetComponent(type);
        public T GetComponent<T>() => gameObjectValue.GetComponent<T>();
        public Component GetComponent(string type) => gameObjectValue.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => gameObjectValue.TryGetComponent(out component);
        public Component[] GetComponents(Type type) => gameObjectValue.GetComponents(type);
        public T[] GetComponents<T>() => gameObjectValue.GetComponents<T>();
        public void GetComponents<T>(List<T> results) => gameObjectValue.GetComponents(results);
        public Component GetComponentInChildren(Type t) => gameObjectValue.GetComponentInChildren(t);
        public Component GetComponentInChildren(Type t, bool includeInactive) => gameObjectValue.GetComponentInChildren(t, includeInactive);
        public T GetComponentInChildren<T>() => gameObjectValue.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => gameObjectValue.GetComponentInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) => gameObjectValue.GetComponentsInChildren(t, includeInactive);
        public T[] GetComponentsInChildren<T>() => gameObjectValue.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObjectValue.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => gameObjectValue.GetComponentsInChildren(includeInactive, results);
        public void GetComponentsInChildren<T>(List<T> results) => gameObjectValue.GetComponentsInChildren(results);
        public Component GetComponentInParent(Type t) => gameObjectValue.GetComponentInParent(t);
        public T GetComponentInParent<T>() => gameObjectValue.GetComponentInParent<T>();
        /// <summary>
        /// The includeInactive argument is ignored in this stub, as the call goes to the overload
        /// without it; Unity also searches inactive parents when it is true.
        /// </summary>
        public T GetComponentInParent<T>(bool includeInactive) => gameObjectValue.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>() => gameObjectValue.GetComponentsInParent<T>();
        /// <summary>
        /// The includeInactive argument is ignored here too; Unity's overload given true also
        /// returns components on inactive parents.
        /// </summary>
        public T[] GetComponentsInParent<T>(bool includeInactive) => gameObjectValue.GetComponentsInParent<T>();
        public Component[] GetComponentsInParent(Type t, bool includeInactive = false) => gameObjectValue.GetComponentsInParent(t, includeInactive);

        public void SendMessage(string methodName) => gameObjectValue.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => gameObjectValue.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => gameObjectValue.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObjectValue.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName) => gameObjectValue.BroadcastMessage(methodName);
        public void BroadcastMessage(string methodName, object parameter) => gameObjectValue.BroadcastMessage(methodName, parameter);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => gameObjectValue.BroadcastMessage(methodName, parameter, options);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => gameObjectValue.BroadcastMessage(methodName, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObjectValue.SendMessageUpwards(methodName, value, options);
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;
        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                EngineLoop.EnabledChanged(this, value);
            }
        }
        public bool isActiveAndEnabled => enabledValue && gameObjectValue != null && gameObjectValue.activeInHierarchy && !destroyed;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>The class's FixedUpdate, Update and LateUpdate (null where it has none), found once for the frame loop.</summary>
        internal System.Reflection.MethodInfo[] frameMethods;
        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var routine = EngineLoop.InvokeByName(this, methodName, value) as IEnumerator;
            return routine == null ? null : EngineLoop.StartCoroutine(this, routine, methodName);
        }
        public void StopCoroutine(IEnumerator routine) => EngineLoop.StopCoroutines(this, c => c.Routine == routine);
        public void StopCoroutine(Coroutine routine) => EngineLoop.StopCoroutines(this, c => c == routine);
        public void StopCoroutine(string methodName) => EngineLoop.StopCoroutines(this, c => c.MethodName == methodName);
        public void StopAllCoroutines() => EngineLoop.StopCoroutines(this, c => true);

        public void Invoke(string methodName, float time) => EngineLoop.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineLoop.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => EngineLoop.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => EngineLoop.CancelInvoke(this, methodName);
        public bool IsInvoking() => EngineLoop.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => EngineLoop.IsInvoking(this, methodName);
    }
}
