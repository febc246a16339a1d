/*
 * The hidden object that runs LD's tweens as coroutines. It remembers which tween runs for each
 * target and onupdate name, so a newer one replaces the older.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LDTweener : MonoBehaviour
{
    /// <summary>
    /// Maps each (target, onupdate name) to the id of the tween that owns it now.
    /// </summary>
    private Dictionary<(object, string), int> running = new Dictionary<(object, string), int>();
    private int lastId;

    public void Play(object _target, string _name, float _time, float _delay, string _easeType, bool _ignoreTimeScale, Action<float> _apply)
    {
        // Ids only grow, but a key is claimed when the delay ends, not here.
        lastId++;
        StartCoroutine(Run(lastId, _target, _name, _time, _delay, _easeType, _ignoreTimeScale, _apply));
    }

    private IEnumerator Run(int _id, object _target, string _name, float _time, float _delay, string _easeType, bool _ignoreTimeScale, Action<float> _apply)
    {
        UnityEngine.Object owner = _target as UnityEngine.Object;
        bool hasOwner = !ReferenceEquals(owner, null);
        (object, string) key = (_target, _name);

        float elapsed = 0f;
        while (elapsed < _delay)
        {
            yield return null;
            elapsed += _ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        }

        if (_name != null)
        {
            // The last tween to finish its delay takes the key, whatever its id.
            running[key] = _id;
        }

        elapsed = 0f;
        while (true)
        {
            // A destroyed owner ends the tween with no final call; non-Unity targets never end
            // this way.
            if (hasOwner && owner == null)
            {
                break;
            }
            int current;
            // Tweens without a name are never replaced.
            if (_name != null && (!running.TryGetValue(key, out current) || current != _id))
            {
                yield break;
            }

            // With time 0 the first frame is the last; time 2 and elapsed 1 give t 0.5.
            float t = _time > 0f ? Mathf.Clamp01(elapsed / _time) : 1f;
            // The last call passes exactly 1, so ValueTo sends the exact "to" value.
            _apply(t >= 1f ? 1f : LD.Ease(_easeType, t));
            if (t >= 1f)
            {
                break;
            }

            yield return null;
            elapsed += _ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        }

        int last;
        // A newer tween's entry is left in place.
        if (_name != null && running.TryGetValue(key, out last) && last == _id)
        {
            running.Remove(key);
        }
    }
}
