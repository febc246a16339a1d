/*
 * The game's music, on two sources. The gameplay music is a list of clips (Resources folder
 * "Audio/Music/Gameplay", or "Audio/Music/Chip" when GameVars.isChip), one looping at a time:
 * SetActiveLoop and NextClip choose and start one, Pause stops it and Play starts it again.
 * Screens and mini games play their own loop (Resources "Audio/Music/Loops/<MusicTrack>") on the
 * second source with PlayLoop, StopLoop and ResumeLoop. Both play at volume 1, or 0 while music is
 * switched off in the settings (musicEnabled).
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public static MusicManager instance;

    private AudioSource musicSource;
    private AudioSource loopSource;
    private List<AudioClip> clips;
    private int activeClip;

    public void Init()
    {
        instance = this;

        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.loop = true;
        loopSource = gameObject.AddComponent<AudioSource>();
        loopSource.loop = true;

        SetVolume(SaveData.instance.myData.musicEnabled ? 1f : 0f);
        GetClips();
    }

    public void GetClips()
    {
        clips = new List<AudioClip>(Resources.LoadAll<AudioClip>(GameVars.isChip ? "Audio/Music/Chip" : "Audio/Music/Gameplay"));
    }

    public void SetActiveLoop(int _num)
    {
        activeClip = _num;
        musicSource.clip = clips.Count > 0 ? clips[activeClip % clips.Count] : null;
        musicSource.Play();
    }

    public void NextClip()
    {
        SetActiveLoop(clips.Count > 0 ? (activeClip + 1) % clips.Count : 0);
    }

    public void Play()
    {
        if (musicSource.clip == null && clips.Count > 0)
        {
            musicSource.clip = clips[activeClip % clips.Count];
        }
        musicSource.Play();
    }

    public void Pause()
    {
        musicSource.Stop();
    }

    public void PlayLoop(MusicTrack _track)
    {
        loopSource.clip = Resources.Load<AudioClip>("Audio/Music/Loops/" + _track.ToString());
        loopSource.Play();
    }

    public void StopLoop()
    {
        loopSource.Stop();
    }

    public void ResumeLoop()
    {
        loopSource.Play();
    }

    public void SetUILooping(bool _cond)
    {
        loopSource.loop = _cond;
    }

    public void SetMusicSpeed(float _speed)
    {
        musicSource.pitch = Mathf.Clamp(_speed, 0.2f, 3f);
    }

    public void SetVolume(float _volume)
    {
        musicSource.volume = _volume;
        loopSource.volume = _volume;
    }
}
