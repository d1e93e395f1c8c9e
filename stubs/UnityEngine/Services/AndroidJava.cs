// Stand-in for UnityEngine's AndroidJavaObject and AndroidJavaClass (the engine is not on this
// machine, nor an Android device): each Java call is printed as "[Android] ..." with its
// arguments, and a call that returns a Java object hands back a stand-in named after that call.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private readonly string description;

        internal AndroidJavaObject(string description)
        {
            this.description = description;
        }

        public void Call(string methodName, params object[] args)
        {
            Print(description + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Result<T>(Print(description + "." + methodName + "(" + string.Join(", ", args) + ")"));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Call(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Call<T>(methodName, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            return Result<T>(Print(description + "." + fieldName));
        }

        public override string ToString()
        {
            return description;
        }

        private static string Print(string call)
        {
            Console.WriteLine("[Android] " + call);
            return call;
        }

        private static T Result<T>(string call)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(call);
            }
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
