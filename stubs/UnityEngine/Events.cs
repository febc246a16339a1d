// Stand-in for UnityEngine.Events (Unity engine, not rebuilt): UnityAction and UnityEvent with runtime listeners and the
// persistent calls a prefab sets (target object, method name, one optional argument), invoked by reflection.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
        public string argument;

        internal void Invoke()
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
                object arg = t == typeof(string) ? argument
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

        protected void InvokePersistent()
        {
            if (persistentCalls == null) return;
            foreach (PersistentCall c in persistentCalls.ToArray()) c.Invoke();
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
}
