/*
 * Plays character voice lines from four clip lists: dead, jump, negative and positive. Init adds
 * the AudioSource and must run before any other call. InitCharacterVoice loads a character's clips
 * and sorts them into the lists. Speak then plays the list's front clip and moves it to the back,
 * so clips cycle in list order without repeating until the list wraps. Speak needs the chosen list
 * to be non-empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class VoiceManager : MonoBehaviour
{
    public static VoiceManager instance;
    private AudioSource voiceSource;

    private List<AudioClip> deadClips;
    private List<AudioClip> jumpClips;
    private List<AudioClip> negativeClips;
    private List<AudioClip> positiveClips;

    public void Init()
    {
        instance = this;
        voiceSource = gameObject.AddComponent<AudioSource>();
        voiceSource.loop = false;
    }

    public void InitCharacterVoice(int _voiceNum)
    {
        // Voice 18 uses voice 17's clips.
        if (_voiceNum == 18) { _voiceNum = 17; }

        deadClips = new List<AudioClip>();
        jumpClips = new List<AudioClip>();
        negativeClips = new List<AudioClip>();
        positiveClips = new List<AudioClip>();

        // The folder name is zero-padded to two digits, so voice 5 loads "Voices/05".
        string voiceString = _voiceNum.ToString("00");
        AudioClip[] voiceArr = Resources.LoadAll<AudioClip>("Voices/" + voiceString);
        foreach(AudioClip clip in voiceArr)
        {
            // Drops the last two characters of the name, so "jump03" sorts as "jump". Clips whose
            // prefix is none of the four are ignored.
            string soundType = clip.name.Substring(0, clip.name.Length - 2);

            switch (soundType)
            {
                case "dead":
                    deadClips.Add(clip);
                    break;
                case "jump":
                    jumpClips.Add(clip);
                    break;
                case "positive":
                    positiveClips.Add(clip);
                    break;
                case "negative":
                    negativeClips.Add(clip);
                    break;
            }
        }

        LD.ShuffleList(deadClips);
        LD.ShuffleList(jumpClips);
        LD.ShuffleList(negativeClips);
        LD.ShuffleList(positiveClips);
    }

    public void SetVoiceSpeed(float _speed)
    {
        // The pitch is the speed times the global voice pitch, kept within 0.2 to 3. For example,
        // 2.5 × 1.5 = 3.75 is limited to 3.
        voiceSource.pitch = Mathf.Clamp(_speed * GameVars.voicePitch, 0.2f, 3);
    }

    public void Speak(VoiceType _type)
    {
        // Does nothing while sound effects are off in the save data.
        if (!SaveData.instance.myData.sfxEnabled) { return; }

        AudioClip clip;

        switch (_type)
        {
            case VoiceType.Dead:
                clip = deadClips[0];
                deadClips.Add(clip);
                deadClips.RemoveAt(0);
                break;
            case VoiceType.Jump:
                clip = jumpClips[0];
                jumpClips.Add(clip);
                jumpClips.RemoveAt(0);
                break;
            case VoiceType.Positive:
                clip = positiveClips[0];
                positiveClips.Add(clip);
                positiveClips.RemoveAt(0);
                break;
            case VoiceType.Negative:
                clip = negativeClips[0];
                negativeClips.Add(clip);
                negativeClips.RemoveAt(0);
                break;
            // Any other voice type falls back to the negative clips.
            default:
                clip = negativeClips[0];
                negativeClips.Add(clip);
                negativeClips.RemoveAt(0);
                break;
        }

        voiceSource.clip = clip;
        voiceSource.Play();
    }
}
