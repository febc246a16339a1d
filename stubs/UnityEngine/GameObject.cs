// Stand-in for UnityEngine's GameObject (Unity engine, not rebuilt): name, tag, layer, active state, its components and
// their lookup, SendMessage by reflection. Where the object lives (scene, DontDestroyOnLoad, prefab template) is kept here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Components sit in one list with the Transform first. AddComponent reads no RequireComponent
    /// or DisallowMultipleComponent attribute, unlike Unity, which adds the required components and
    /// refuses a second copy of a disallowed one; only UI graphics and canvases get a RectTransform
    /// swapped in.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal enum Home { Scene, Persistent, Template, Detached }

        internal readonly List<Component> components = new List<Component>();
        internal Home home;            // meaningful on a root only
        internal bool activeSelfValue = true;
        internal bool dying;           // being destroyed: counts as inactive
        string tagValue = "Untagged";
        int layerValue;
        Transform transformValue;

        public GameObject() : this(null, Home.Scene, typeof(Transform)) { }
        public GameObject(string name, params Type[] components)
            : this(name, Home.Scene, Array.Exists(components, t => t == typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform))
        {
            foreach (Type t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal GameObject(string name, Home home, Type transformType)
        {
            this.name = name ?? "New Game Object";
            this.home = home;
            transformValue = (Transform)Activator.CreateInstance(transformType, true);
            transformValue.gameObject = this;
            components.Add(transformValue);
            if (home == Home.Scene) Host.AddRoot(this);
        }

        public GameObject gameObject => this;
        public Transform transform => transformValue;

        public string tag
        {
            get { return tagValue; }
            set
            {
                if (!ProjectSettings.HasTag(value)) throw new InvalidOperationException("Tag: " + value + " is not defined.");
                tagValue = value;
            }
        }

        public int layer
        {
            get { return layerValue; }
            set
            {
                if (value < 0 || value > 31) { Host.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]"); return; }
                layerValue = value;
            }
        }

        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy
        {
            get
            {
                if (!activeSelfValue || dying || destroyed) return false;
                Transform p = transformValue.parentValue;
                return p == null ? home == Home.Scene || home == Home.Persistent : p.gameObject.activeInHierarchy;
            }
        }

        internal GameObject Root { get { Transform t = transformValue; while (t.parentValue != null) t = t.parentValue; return t.gameObject; } }
        internal bool IsTemplate => Root.home == Home.Template;

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            activeSelfValue = value;
            Host.UpdateTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (!type.IsInstanceOfType(transformValue)) ReplaceTransform(type);
                return transformValue;
            }
            // UI graphics and canvases require a RectTransform: Unity swaps the Transform for one, as here.
            if ((typeof(UI.Graphic).IsAssignableFrom(type) || type == typeof(Canvas)) && !(transformValue is RectTransform))
                ReplaceTransform(typeof(RectTransform));
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Host.Adopt(new List<Component> { c });
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        // Turns the Transform into a RectTransform (or back), keeping its place in the hierarchy.
        internal void ReplaceTransform(Type type)
        {
            Transform old = transformValue;
            Transform t = (Transform)Activator.CreateInstance(type, true);
            t.gameObject = this;
            t.TakeOver(old);
            components[components.IndexOf(old)] = t;
            transformValue = t;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        // GetComponents and GetComponentInParent: for the player's taps and screen listing.
        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components) if (c is T t) found.Add(t);
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transformValue; t != null; t = t.parentValue)
                if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T found) return found;
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            if (IsTemplate ? activeSelfValue : activeInHierarchy) Collect(found);
            return found.ToArray();
        }

        void Collect<T>(List<T> found)
        {
            foreach (Component c in components) if (c is T t) found.Add(t);
            foreach (Transform child in transformValue.children)
                if (child.gameObject.activeSelfValue) child.gameObject.Collect(found);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && Host.Send(mb, methodName, null, false)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Host.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // A message with one argument (collision and trigger messages) to every script on the object.
        internal void Message(string methodName, object arg)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Host.Send(mb, methodName, arg, true);
        }
    }
}
