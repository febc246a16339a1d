/*
 * Small helpers used across the game: tweens driven by iTween.Hash arguments, the scale pop,
 * angle and vector maths, coin flips, list shuffling and a Vector3 list serialiser.
 *
 * ValueTo reads the keys time, from, to, delay, easetype (linear when absent), ignoretimescale and
 * onupdate. It calls the action every frame with the eased value and last with "to". A tween
 * that starts (after its delay) while another with the same onupdate name and the same target
 * runs stops the older one. A tween stops when the MonoBehaviour its action belongs to is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class LD
{
    private static LDTweener tweener;

    private static LDTweener Tweener
    {
        get
        {
            if (tweener == null)
            {
                GameObject go = new GameObject("LD Tweener");
                UnityEngine.Object.DontDestroyOnLoad(go);
                tweener = go.AddComponent<LDTweener>();
            }
            return tweener;
        }
    }

    public static void ValueTo(Action<float> _onUpdate, Hashtable _args)
    {
        float from = Convert.ToSingle(_args["from"]);
        float to = Convert.ToSingle(_args["to"]);
        Play(_onUpdate.Target, _args, delegate(float _e)
        {
            _onUpdate(_e == 1f ? to : from + (to - from) * _e);
        });
    }

    public static void ValueTo(Action<Vector2> _onUpdate, Hashtable _args)
    {
        Vector2 from = ToVector2(_args["from"]);
        Vector2 to = ToVector2(_args["to"]);
        Play(_onUpdate.Target, _args, delegate(float _e)
        {
            _onUpdate(_e == 1f ? to : from + (to - from) * _e);
        });
    }

    private static void Play(object _target, Hashtable _args, Action<float> _apply)
    {
        float time = Convert.ToSingle(_args["time"]);
        float delay = _args.ContainsKey("delay") ? Convert.ToSingle(_args["delay"]) : 0f;
        string easeType = _args.ContainsKey("easetype") ? _args["easetype"].ToString() : "linear";
        bool ignoreTimeScale = _args.ContainsKey("ignoretimescale") && (bool)_args["ignoretimescale"];
        string name = _args.ContainsKey("onupdate") ? (string)_args["onupdate"] : null;

        Tweener.Play(_target, name, time, delay, easeType, ignoreTimeScale, _apply);
    }

    private static Vector2 ToVector2(object _value)
    {
        if (_value is Vector3)
        {
            return (Vector2)(Vector3)_value;
        }
        return (Vector2)_value;
    }

    /// <summary>
    /// Scales the object up by 30 percent and back to _scale over 0.3 s of real time.
    /// </summary>
    public static void ScalePop(this GameObject _go, float _scale = 1f)
    {
        Transform t = _go.transform;
        Tweener.Play(_go, "ScalePop", 0.3f, 0f, "linear", true, delegate(float _e)
        {
            t.localScale = Vector3.one * (_scale * (1f + 1.2f * _e * (1f - _e)));
        });
    }

    /// <summary>
    /// Penner's easing curves by iTween ease type name; t runs from 0 to 1.
    /// </summary>
    public static float Ease(string _type, float t)
    {
        switch (_type)
        {
            case "easeInQuad":
                return t * t;
            case "easeOutQuad":
                return 1f - (1f - t) * (1f - t);
            case "easeInOutQuad":
                return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
            case "easeOutCubic":
                return 1f - (1f - t) * (1f - t) * (1f - t);
            case "easeInOutSine":
                return (1f - (float)Math.Cos(Math.PI * t)) * 0.5f;
            case "easeInExpo":
                return t <= 0f ? 0f : (float)Math.Pow(2, 10 * t - 10);
            case "easeOutExpo":
                return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
            case "easeOutBack":
                float c1 = 1.70158f;
                return 1f + (c1 + 1f) * (t - 1f) * (t - 1f) * (t - 1f) + c1 * (t - 1f) * (t - 1f);
            case "easeOutBounce":
                float n1 = 7.5625f;
                float d1 = 2.75f;
                if (t < 1f / d1)
                {
                    return n1 * t * t;
                }
                if (t < 2f / d1)
                {
                    t -= 1.5f / d1;
                    return n1 * t * t + 0.75f;
                }
                if (t < 2.5f / d1)
                {
                    t -= 2.25f / d1;
                    return n1 * t * t + 0.9375f;
                }
                t -= 2.625f / d1;
                return n1 * t * t + 0.984375f;
            case "easeOutElastic":
                if (t <= 0f || t >= 1f)
                {
                    return t <= 0f ? 0f : 1f;
                }
                return (float)(Math.Pow(2, -10 * t) * Math.Sin((10 * t - 0.75) * (2 * Math.PI / 3))) + 1f;
            default:
                return t;
        }
    }

    /// <summary>
    /// The vector of length _power pointing at _angle degrees (0 is +x, 90 is +y).
    /// </summary>
    public static Vector2 GetPower(float _angle, float _power)
    {
        float rad = _angle * Mathf.Deg2Rad;
        return new Vector2(Mathf.Cos(rad) * _power, Mathf.Sin(rad) * _power);
    }

    /// <summary>
    /// The direction of _vector in degrees, -180 to 180 (0 is +x).
    /// </summary>
    public static float AngleOf(Vector2 _vector)
    {
        return (float)Math.Atan2(_vector.y, _vector.x) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// The direction from _from to _to in degrees.
    /// </summary>
    public static float AngleOf(Vector2 _from, Vector2 _to)
    {
        return AngleOf(_to - _from);
    }

    public static float NormailiseAngle(float _angle)
    {
        _angle %= 360f;
        return _angle < 0f ? _angle + 360f : _angle;
    }

    public static bool FlipACoin()
    {
        return UnityEngine.Random.Range(0, 2) == 0;
    }

    public static void ShuffleList<T>(List<T> _list)
    {
        for (int i = _list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T tmp = _list[i];
            _list[i] = _list[j];
            _list[j] = tmp;
        }
    }

    public static bool DoesListContain(List<string> _list, string _item)
    {
        return _list.Contains(_item);
    }

    /// <summary>
    /// The launch velocity that carries a body from _start to _target in _time seconds under
    /// Physics2D.gravity. PlayerDistance passes its "force" as that flight time.
    /// </summary>
    public static Vector2 CalculateVelocity(Vector2 _start, Vector2 _target, float _time)
    {
        Vector2 distance = _target - _start;
        return new Vector2(distance.x / _time, distance.y / _time - 0.5f * Physics2D.gravity.y * _time);
    }

    /// <summary>
    /// The positions as a JSON array of {"x","y","z"} objects, as JsonUtility writes a Vector3.
    /// </summary>
    public static string SerializeVector3Array(List<Vector3> _positions)
    {
        StringBuilder sb = new StringBuilder("[");
        for (int i = 0; i < _positions.Count; i++)
        {
            if (i > 0)
            {
                sb.Append(',');
            }
            sb.Append(string.Format(CultureInfo.InvariantCulture, "{{\"x\":{0},\"y\":{1},\"z\":{2}}}", _positions[i].x, _positions[i].y, _positions[i].z));
        }
        return sb.Append(']').ToString();
    }
}
