// Stand-in for UnityEngine's Component (Unity engine, not rebuilt): a part of a GameObject; forwards lookups to it.
// Other stand-ins (physics) override the two internal hooks to learn when a component comes to life or goes.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool pending;     // added during a scene build or an instantiation; messages wait until it is done
        internal bool dying;
        internal long seq;         // creation order (execution-order ties)

        public GameObject gameObject { get { return go; } internal set { go = value; seq = ++Host.seqCounter; } }
        public Transform transform => go.transform;
        public string tag { get { return go.tag; } set { go.tag = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }

        // Called once when the component joins a live object (AddComponent, or an Instantiate once the copied values are in).
        // Prefab templates never get it.
        internal virtual void OnComponentAdded() { }
        // Called once when the component is destroyed (alone or with its object), after OnDisable/OnDestroy.
        internal virtual void OnComponentDestroyed() { }

        // Brings messages up to date with the object's active state (MonoBehaviour: Awake, OnEnable, OnDisable).
        internal virtual void UpdateLiveState() { }
    }
}
