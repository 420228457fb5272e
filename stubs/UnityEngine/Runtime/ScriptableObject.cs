// Stand-in for Unity's ScriptableObject: a data object; CreateInstance runs Awake and OnEnable as Unity does.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            EngineLoop.FindMethod(type, "Awake")?.Invoke(so, null);
            EngineLoop.FindMethod(type, "OnEnable")?.Invoke(so, null);
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        /// <summary>
        /// Type.GetType needs a namespace-qualified name from this assembly or the core library,
        /// unlike Unity, which finds the class by its plain name.
        /// </summary>
        public static ScriptableObject CreateInstance(string className) =>
            CreateInstance(Type.GetType(className) ?? throw new ArgumentException("No type " + className));
    }
}
