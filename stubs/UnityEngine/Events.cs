// Stand-in for UnityEngine.Events (Unity engine, not rebuilt): UnityAction and UnityEvent with runtime listeners and the
// persistent calls a prefab sets (target object, method name, one optional argument), invoked by reflection.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine.Events
{
    /// <summary>
    /// Persistent calls here are matched by method name alone and take only a string, int, float or
    /// bool argument, or the event's own argument; Unity also offers an object argument and follows
    /// the listener mode stored with each call.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
        public string argument;

        // A call without an argument of its own takes the event's (a dynamic call), if the method accepts it.
        internal void Invoke(object eventArg = null)
        {
            if (target == null || string.IsNullOrEmpty(method)) return;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (MethodInfo m in target.GetType().GetMethods(flags))
            {
                if (m.Name != method) continue;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) { m.Invoke(target, null); return; }
                if (ps.Length != 1) continue;
                Type t = ps[0].ParameterType;
                object arg = argument == null && eventArg != null ? (t.IsInstanceOfType(eventArg) ? eventArg : null)
                    : t == typeof(string) ? argument
                    : t == typeof(int) ? int.Parse(argument, CultureInfo.InvariantCulture)
                    : t == typeof(float) ? float.Parse(argument, CultureInfo.InvariantCulture)
                    : t == typeof(bool) ? bool.Parse(argument)
                    : (object)null;
                if (arg == null && t != typeof(string)) continue;
                m.Invoke(target, new[] { arg });
                return;
            }
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();
        public void RemoveAllListeners() { calls?.Clear(); }

        [NonSerialized] List<Delegate> calls;
        protected List<Delegate> Calls => calls ??= new List<Delegate>();

        protected void InvokePersistent(object eventArg = null)
        {
            if (persistentCalls == null) return;
            foreach (PersistentCall c in persistentCalls.ToArray()) c.Invoke(eventArg);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Calls.Add(call); }
        public void RemoveListener(UnityAction call) { Calls.Remove(call); }
        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction a in Calls.ToArray()) a();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Calls.Add(call); }
        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (UnityAction<T0> a in Calls.ToArray()) a(arg0);
        }
    }
}
