// Stand-in for the iTween tweening plug-in (plug-in, not rebuilt). MoveTo/ScaleTo/RotateTo add a
// tween component to the target that moves it over game time.
using System;
using System.Collections;
using UnityEngine;

public class iTween
{
    public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeOutCubic, easeInOutSine, easeInExpo, easeOutExpo, easeOutBack, easeOutBounce, easeOutElastic }

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable(args.Length / 2);
        // An odd count of arguments drops the last one here, unlike iTween's Hash, which logs an
        // error and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args) { target.AddComponent<iTweenMotion>().Init('m', args); }
    public static void ScaleTo(GameObject target, Hashtable args) { target.AddComponent<iTweenMotion>().Init('s', args); }
    public static void RotateTo(GameObject target, Hashtable args) { target.AddComponent<iTweenMotion>().Init('r', args); }

    internal static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return t * (2 - t);
            case EaseType.easeInOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
            case EaseType.easeOutCubic: t -= 1; return t * t * t + 1;
            case EaseType.easeInOutSine: return 0.5f * (1 - MathF.Cos(MathF.PI * t));
            case EaseType.easeInExpo: return t <= 0 ? 0 : MathF.Pow(2, 10 * (t - 1));
            case EaseType.easeOutExpo: return t >= 1 ? 1 : 1 - MathF.Pow(2, -10 * t);
            case EaseType.easeOutBack: t -= 1; return t * t * (2.70158f * t + 1.70158f) + 1;
            case EaseType.easeOutBounce:
                if (t < 1 / 2.75f) return 7.5625f * t * t;
                if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
            case EaseType.easeOutElastic: return t <= 0 || t >= 1 ? t : MathF.Pow(2, -10 * t) * MathF.Sin((t - 0.075f) * 2 * MathF.PI / 0.3f) + 1;
            default: return t;
        }
    }
}

// One running MoveTo/ScaleTo/RotateTo. Start values are read when the delay has passed; a tween of the same kind
// that starts on the same object ends the one already running there.
internal sealed class iTweenMotion : MonoBehaviour
{
    char kind;
    Hashtable args;
    float time = 1, delay, elapsed;
    iTween.EaseType ease = iTween.EaseType.easeOutExpo;
    bool local, realtime, running, done;
    Vector3 from, to;

    /// <summary>
    /// Only time, delay, easetype, islocal and ignoretimescale are read here, plus the target keys
    /// when the tween begins. iTween's other keys, such as speed, looptype and oncomplete, are
    /// ignored.
    /// </summary>
    internal void Init(char kind, Hashtable hash)
    {
        this.kind = kind;
        args = new Hashtable(hash, StringComparer.OrdinalIgnoreCase);
        if (args.ContainsKey("time")) time = Convert.ToSingle(args["time"]);
        if (args.ContainsKey("delay")) delay = Convert.ToSingle(args["delay"]);
        // Only an EaseType value is taken here; iTween also accepts the ease's name as a string.
        if (args.ContainsKey("easetype")) ease = (iTween.EaseType)args["easetype"];
        local = args.ContainsKey("islocal") && (bool)args["islocal"];
        realtime = args.ContainsKey("ignoretimescale") && (bool)args["ignoretimescale"];
    }

    void Update()
    {
        if (done) return;
        elapsed += realtime ? Time.unscaledDeltaTime : Time.deltaTime;
        if (elapsed < delay) return;
        if (!running) Begin();
        float t = time > 0 ? Math.Min((elapsed - delay) / time, 1) : 1;
        Apply(t >= 1 ? 1 : iTween.Ease(ease, t));
        if (t >= 1) { done = true; Destroy(this); }
    }

    void Begin()
    {
        running = true;
        foreach (iTweenMotion other in GetComponentsInChildren<iTweenMotion>())
            if (other != this && other.gameObject == gameObject && other.kind == kind && other.running && !other.done)
            {
                other.done = true;
                Destroy(other);
            }
        string key = kind == 'm' ? "position" : kind == 's' ? "scale" : "rotation";
        from = kind == 'm' ? (local ? transform.localPosition : transform.position)
             : kind == 's' ? transform.localScale
             : (local ? transform.localEulerAngles : transform.rotation.eulerAngles);
        // Only a Vector3 is taken as the target; iTween also accepts a Transform.
        to = args.ContainsKey(key) ? (Vector3)args[key] : from;
        if (args.ContainsKey("x")) to.x = Convert.ToSingle(args["x"]);
        if (args.ContainsKey("y")) to.y = Convert.ToSingle(args["y"]);
        if (args.ContainsKey("z")) to.z = Convert.ToSingle(args["z"]);
        if (kind == 'r') to = from + new Vector3(Turn(from.x, to.x), Turn(from.y, to.y), Turn(from.z, to.z));
    }

    void Apply(float e)
    {
        Vector3 v = from + (to - from) * e;
        if (kind == 's') transform.localScale = v;
        else if (kind == 'm' && local) transform.localPosition = v;
        else if (kind == 'm') transform.position = v;
        else if (local) transform.localEulerAngles = v;
        else transform.rotation = Quaternion.Euler(v);
    }

    // The shortest turn from one angle to another, in degrees (-180..180).
    static float Turn(float a, float b) => ((b - a) % 360 + 540) % 360 - 180;
}
