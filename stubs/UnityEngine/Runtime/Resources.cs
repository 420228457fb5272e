// Stand-in for Unity's Resources. In Unity, Load reads what the build put in the project's Resources folders; here
// those folders are a registry that the host (or a test) fills with Register, as Unity's build fills the folders.
// Load returns the asset registered under the path if it is of the type asked for, else null (as Unity does for a
// missing asset; missing art is a blank placeholder).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> folders = new Dictionary<string, Object>();

        /// <summary>Puts an asset in the stand-in's Resources folders under a path (without extension, as Load takes it).</summary>
        public static void Register(string path, Object asset) { folders[path] = asset; }

        public static void Unregister(string path) { folders.Remove(path); }

        static Object Find(string path, Type type)
        {
            return path != null && folders.TryGetValue(path, out Object asset) && asset != null && type.IsInstanceOfType(asset) ? asset : null;
        }

        public static Object Load(string path) => Find(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance) => Find(path, systemTypeInstance);
        public static T Load<T>(string path) where T : Object => (T)Find(path, typeof(T));
        public static T[] LoadAll<T>(string path) where T : Object => new T[0];
        public static Object[] LoadAll(string path) => new Object[0];
        public static Object[] LoadAll(string path, Type type) => new Object[0];
        public static ResourceRequest LoadAsync(string path) => new ResourceRequest(Find(path, typeof(Object)));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest(Find(path, typeof(T)));
        public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest(Find(path, type));
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.FindObjectsOfType<T>(true);
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
    }

    public class ResourceRequest : AsyncOperation
    {
        public ResourceRequest() { isDone = true; }
        internal ResourceRequest(Object asset) { this.asset = asset; isDone = true; }
        public Object asset { get; }
    }
}
