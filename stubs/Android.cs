// Stand-in for the Android host app, reached through UnityEngine's AndroidJavaClass and
// AndroidJavaObject. It records every call for the host to read and answers as a host with no
// ad, video or payment service: purchases and payments never complete.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal static List<(string method, object[] args)> calls = new List<(string, object[])>();
        internal static int channel;

        public void Call(string methodName, params object[] args)
        {
            calls.Add((methodName, args));
        }

        public T Call<T>(string methodName, params object[] args)
        {
            calls.Add((methodName, args));
            object answer = methodName == "getChannelId" ? channel : default(T);
            return (T)answer;
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        static readonly AndroidJavaObject activity = new AndroidJavaObject();
        public string className;
        public AndroidJavaClass(string className) { this.className = className; }
        public T GetStatic<T>(string fieldName) where T : class
        {
            return fieldName == "currentActivity" ? activity as T : null;
        }
    }
}
