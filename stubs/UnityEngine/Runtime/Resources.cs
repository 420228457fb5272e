// Stand-in for Unity's Resources: there are no assets here, so Load finds nothing (missing art is a blank placeholder).
using System;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) => null;
        public static Object Load(string path, Type systemTypeInstance) => null;
        public static T Load<T>(string path) where T : Object => null;
        public static T[] LoadAll<T>(string path) where T : Object => new T[0];
        public static Object[] LoadAll(string path) => new Object[0];
        public static Object[] LoadAll(string path, Type type) => new Object[0];
        public static ResourceRequest LoadAsync(string path) => new ResourceRequest { isDone = true };
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest { isDone = true };
        public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest { isDone = true };
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.FindObjectsOfType<T>(true);
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset => null;
    }
}
