// Stand-in for the device's native SDKs (Unity's AndroidJavaClass and AndroidJavaObject): a call
// prints "[android] <class>.<method>(<args>)" and returns the default value. The device's reply,
// which Unity delivers as UnitySendMessage, is played by hand with the player's send command.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private readonly string m_className;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_className = className;
        }

        public string ClassName
        {
            get { return m_className; }
        }

        public void Call(string methodName, params object[] args)
        {
            Print(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Print(methodName, args);
            return default(T);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Print(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Print(methodName, args);
            return default(T);
        }

        /// A static field; an object-typed one stands for the native object it holds.
        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(m_className + "." + fieldName);
            return default(T);
        }

        private void Print(string methodName, object[] args)
        {
            Debug.Log("[android] " + m_className + "." + methodName + "(" + string.Join(", ", args ?? new object[0]) + ")");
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
    }
}
