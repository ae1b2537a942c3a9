// Stand-in for the Android host activity behind Unity's AndroidJavaClass/AndroidJavaObject: each Call is
// recorded in Calls (the method name first, then its arguments) and printed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public static List<object[]> Calls = new List<object[]>();

        public void Call(string methodName, params object[] args)
        {
            List<object> call = new List<object> { methodName };
            call.AddRange(args);
            Calls.Add(call.ToArray());
            Console.WriteLine("activity: " + methodName + "(" + string.Join(", ", args) + ")");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }

        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject, new()
        {
            return new T();
        }
    }
}
