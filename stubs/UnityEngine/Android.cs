// Stand-in for Unity's Android Java bridge (AndroidJavaObject, AndroidJavaClass) and UnityException:
// there is no Java VM here, so making a Java object throws.
using System;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        protected AndroidJavaObject(string className)
        {
            throw new UnityException("No Java VM to load " + className + " on this platform");
        }

        public T Call<T>(string methodName, params object[] args)
        {
            throw new UnityException("No Java VM");
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            throw new UnityException("No Java VM");
        }
    }
}
