/*
 * Serializable entry for one sound: a clip, a volume and a pitch set in the inspector, plus a
 * source and a name hidden from it.
 */
using UnityEngine;
using UnityEngine.Audio;

[System.Serializable]
public class Sound
{
    public AudioClip clip;
    [HideInInspector]
    public AudioSource source;
    [HideInInspector]
    public string name;

    public float volume = 1;
    public float pitch = 1;
}
