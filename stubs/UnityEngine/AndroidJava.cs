// Stand-in for Unity's AndroidJavaClass and AndroidJavaObject: this is not Android, so every call throws.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className)
        {
            // Construction always throws, unlike Unity on Android, so no instance's methods ever
            // run.
            throw new PlatformNotSupportedException("No Java VM: " + className);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            throw new PlatformNotSupportedException(methodName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            throw new PlatformNotSupportedException(fieldName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            throw new PlatformNotSupportedException(methodName);
        }
    }
}
