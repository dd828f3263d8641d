// Stand-in for Unity's JNI bridge to a Java class: there is no Java here. Each call, with its
// class, method and arguments, is written to Engine.calls.
using System;

namespace UnityEngine
{
    public class AndroidJavaClass : IDisposable
    {
        private string m_className;

        public AndroidJavaClass(string className) { m_className = className; }

        public void CallStatic(string methodName, params object[] args)
        {
            Engine.calls.Add(m_className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        public void Dispose() { Engine.calls.Add(m_className + ".Dispose()"); }
    }
}
