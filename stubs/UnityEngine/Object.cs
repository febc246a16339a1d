// Stand-in for UnityEngine.Object (Unity engine, not rebuilt): a name, Unity's null semantics (a destroyed object equals
// null), Destroy at the end of the frame, DontDestroyOnLoad and Instantiate (the copying itself is in Clone.cs).
using System;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public string name
        {
            get { return this is Component c ? c.gameObject.name : objectName; }
            set { if (this is Component c) c.gameObject.name = value; else objectName = value; }
        }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            return IsNull(a) && IsNull(b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Host.QueueDestroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) Host.MakePersistent(go);
        }

        public static Object Instantiate(Object original) { return Instantiate<Object>(original); }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return (T)(Object)Clone.Instantiate(go, out _);
            if (original is Component comp)
            {
                Clone.Instantiate(comp.gameObject, out var map);
                return (T)map[comp];
            }
            // Any other Object is copied with MemberwiseClone, a shallow copy whose reference
            // fields still point at the original's objects; Unity copies the object's serialized
            // data into a new object instead.
            Object copy = (Object)original.MemberwiseClone();
            copy.objectName = original.objectName + "(Clone)";
            return (T)copy;
        }
    }
}
