// Stand-in for Unity's AndroidJavaObject / AndroidJavaClass, written from the scripts' calls. There is no
// Java VM off Android: as in Unity off the device, making one throws, and the callers catch it.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw new PlatformNotSupportedException("AndroidJavaObject is only supported on Android (" + className + ")");
        }

        public T Call<T>(string methodName, params object[] args) => throw new PlatformNotSupportedException(methodName);
        public T Get<T>(string fieldName) => throw new PlatformNotSupportedException(fieldName);
        public T GetStatic<T>(string fieldName) => throw new PlatformNotSupportedException(fieldName);
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
