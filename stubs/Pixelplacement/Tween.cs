// Stand-in for the Pixelplacement Tween plug-in (plug-in, not rebuilt): value, position, rotation and scale tweens run
// over game time by one hidden driver object, with delay, an ease curve and start/complete callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;
using Pixelplacement.TweenSystem;

namespace Pixelplacement
{
    public class Tween
    {
        /// <summary>
        /// Only None exists, and every loop argument below is ignored, while the plug-in also
        /// offers looping and ping-pong tweens.
        /// </summary>
        public enum LoopType { None }

        // Hermite curves through (0,0) and (1,1): end slopes 0 and 2 give t², 2 and 0 give 2t - t², 0 and 0 smoothstep.
        public static AnimationCurve EaseIn { get; } = new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(1, 1, 2, 0));
        public static AnimationCurve EaseOut { get; } = new AnimationCurve(new Keyframe(0, 0, 0, 2), new Keyframe(1, 1, 0, 0));
        public static AnimationCurve EaseInOut { get; } = new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(1, 1, 0, 0));

        public static TweenBase Value(float startValue, float endValue, Action<float> valueUpdatedCallback, float duration, float delay, AnimationCurve easeCurve = null, LoopType loop = LoopType.None, Action startCallback = null, Action completeCallback = null, bool obeyTimescale = true)
        {
            return TweenBase.Run(null, null, e => valueUpdatedCallback(startValue + (endValue - startValue) * e), duration, delay, easeCurve, startCallback, completeCallback, obeyTimescale);
        }

        public static TweenBase Value(Vector2 startValue, Vector2 endValue, Action<Vector2> valueUpdatedCallback, float duration, float delay, AnimationCurve easeCurve = null, LoopType loop = LoopType.None, Action startCallback = null, Action completeCallback = null, bool obeyTimescale = true)
        {
            return TweenBase.Run(null, null, e => valueUpdatedCallback(startValue + (endValue - startValue) * e), duration, delay, easeCurve, startCallback, completeCallback, obeyTimescale);
        }

        public static TweenBase Value(Color startValue, Color endValue, Action<Color> valueUpdatedCallback, float duration, float delay, AnimationCurve easeCurve = null, LoopType loop = LoopType.None, Action startCallback = null, Action completeCallback = null, bool obeyTimescale = true)
        {
            Color a = startValue, b = endValue;
            return TweenBase.Run(null, null, e => valueUpdatedCallback(new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e)), duration, delay, easeCurve, startCallback, completeCallback, obeyTimescale);
        }

        public static TweenBase Position(Transform target, Vector3 endValue, float duration, float delay, AnimationCurve easeCurve = null, LoopType loop = LoopType.None, Action startCallback = null, Action completeCallback = null, bool obeyTimescale = true)
        {
            Vector3 from = Vector3.zero;
            return TweenBase.Run(target, () => from = target.position, e => target.position = from + (endValue - from) * e, duration, delay, easeCurve, startCallback, completeCallback, obeyTimescale);
        }

        public static TweenBase LocalScale(Transform target, Vector3 endValue, float duration, float delay, AnimationCurve easeCurve = null, LoopType loop = LoopType.None, Action startCallback = null, Action completeCallback = null, bool obeyTimescale = true)
        {
            Vector3 from = Vector3.zero;
            return TweenBase.Run(target, () => from = target.localScale, e => target.localScale = from + (endValue - from) * e, duration, delay, easeCurve, startCallback, completeCallback, obeyTimescale);
        }

        // World rotation as euler angles, turning the shortest way.
        public static TweenBase Rotation(Transform target, Vector3 endValue, float duration, float delay, AnimationCurve easeCurve = null, LoopType loop = LoopType.None, Action startCallback = null, Action completeCallback = null, bool obeyTimescale = true)
        {
            Vector3 from = Vector3.zero, turn = Vector3.zero;
            Func<float, float, float> shortest = (a, b) => ((b - a) % 360 + 540) % 360 - 180;
            return TweenBase.Run(target, () =>
            {
                from = target.rotation.eulerAngles;
                turn = new Vector3(shortest(from.x, endValue.x), shortest(from.y, endValue.y), shortest(from.z, endValue.z));
            }, e => target.rotation = Quaternion.Euler(from + turn * e), duration, delay, easeCurve, startCallback, completeCallback, obeyTimescale);
        }
    }
}

namespace Pixelplacement.TweenSystem
{
    public class TweenBase
    {
        static readonly List<TweenBase> active = new List<TweenBase>();
        static TweenDriver driver;

        Transform target;
        Action begin, startCallback, completeCallback;
        Action<float> step;
        AnimationCurve curve;
        float duration, delay, elapsed;
        bool scaled, started;

        internal static TweenBase Run(Transform target, Action begin, Action<float> step, float duration, float delay, AnimationCurve curve, Action startCallback, Action completeCallback, bool obeyTimescale)
        {
            if (driver == null)
            {
                active.Clear();
                GameObject go = new GameObject("Tween Driver");
                UnityEngine.Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<TweenDriver>();
            }
            TweenBase tween = new TweenBase { target = target, begin = begin, step = step, duration = duration, delay = delay, curve = curve, startCallback = startCallback, completeCallback = completeCallback, scaled = obeyTimescale };
            active.Add(tween);
            return tween;
        }

        public void Cancel() { active.Remove(this); }

        internal static void Tick()
        {
            foreach (TweenBase tween in active.ToArray())
                if (active.Contains(tween)) tween.Advance();
        }

        void Advance()
        {
            if (target is not null && target == null) { active.Remove(this); return; }
            elapsed += scaled ? Time.deltaTime : Time.unscaledDeltaTime;
            if (elapsed < delay) return;
            if (!started)
            {
                started = true;
                begin?.Invoke();
                startCallback?.Invoke();
            }
            float t = duration > 0 ? Math.Min((elapsed - delay) / duration, 1) : 1;
            step(curve == null || t >= 1 ? t : curve.Evaluate(t));
            if (t >= 1)
            {
                active.Remove(this);
                completeCallback?.Invoke();
            }
        }
    }

    // The hidden object that advances every tween once a frame; kept across scene loads.
    internal sealed class TweenDriver : MonoBehaviour
    {
        void Update() { TweenBase.Tick(); }
    }
}
