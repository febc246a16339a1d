// Stand-in for UnityEngine's Behaviour, MonoBehaviour, Coroutine and yield instructions (Unity engine, not rebuilt).
// Messages (Awake, OnEnable, Start, Update...) are found by reflection and called by Host; coroutines are stepped by Host.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set { if (enabledValue == value) return; enabledValue = value; UpdateLiveState(); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;
        internal int order;                         // script execution order
        internal System.Reflection.MethodInfo[] hot; // Start, Update, LateUpdate, FixedUpdate (null when absent)
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal override void UpdateLiveState()
        {
            if (pending || destroyed) return;
            bool active = gameObject.activeInHierarchy && !dying;
            if (active && !awoken)
            {
                awoken = true;
                Host.Send(this, "Awake", null, false);
                if (destroyed) return;
                active = gameObject.activeInHierarchy && !dying;
            }
            bool want = active && enabled;
            if (want != live)
            {
                live = want;
                Host.Send(this, want ? "OnEnable" : "OnDisable", null, false);
            }
            if (!active) StopAllRoutines();
        }

        /// <summary>
        /// This is internal here. Unity's public counterpart, StopAllCoroutines, is not in this
        /// stub.
        /// </summary>
        internal void StopAllRoutines()
        {
            foreach (Coroutine c in coroutines) c.done = true;
            coroutines.Clear();
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy || dying || destroyed)
            {
                Host.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            coroutines.Add(c);
            Host.StartRoutine(c);
            return c;
        }

        /// <summary>
        /// This takes only a Coroutine here. Unity also has overloads that take an IEnumerator or a
        /// method name.
        /// </summary>
        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.done = true;
            coroutines.Remove(routine);
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, Realtime, EndOfFrame, Routine }

        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal Wait wait;
        internal double until;
        internal Coroutine waitFor;
        internal int steppedFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// This is not a YieldInstruction here. Unity's WaitForSecondsRealtime derives from
    /// CustomYieldInstruction.
    /// </summary>
    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
