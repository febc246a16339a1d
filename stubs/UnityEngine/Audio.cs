// Stand-in for UnityEngine's AudioSource, AudioListener, Animator, AnimationState and Canvas (Unity engine, not rebuilt):
// no sound and no animation; they keep their state.
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f, pitch = 1f, panStereo;
        [field: NonSerialized] public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
    }

    public class Animator : Behaviour
    {
        // The state last asked for by Play.
        [field: NonSerialized] public string stateName { get; private set; }
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { this.stateName = stateName; }
    }

    public class AnimationState { }

    public class Canvas : Behaviour { }
}
