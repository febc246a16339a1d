/*
 * Loads every sound-effect clip under Resources/Audio/SFX into its own AudioSource and plays them
 * by clip name, and runs one separate AudioSource for looping music tracks loaded from
 * Resources/Audio/Music. Init must finish before the other methods are used, because it creates
 * the name lookup and the music source. Only the first AudioManager to run Init becomes the shared
 * instance. Effects are gated by the saved sfxEnabled flag and music by musicEnabled.
 * musicTrackPlaying lets PlayMusicTrack skip reloading a track that is already on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioManager : MonoBehaviour
{
    public List<Sound> sounds;

    public static AudioManager instance;
    public static AudioListener listener;

    private AudioClip[] audioClips;
    private AudioSource musicSource;
    private string musicTrackPlaying = "";
    /// <summary>
    /// Next currency-tick variant to play; it cycles through 1, 2 and 3.
    /// </summary>
    private int currencyTickNum = 1;

    /// <summary>
    /// Keyed by clip name. Two SFX clips with the same name would make Dictionary.Add throw during
    /// Init.
    /// </summary>
    Dictionary<string, Sound> soundsIndex;

    public IEnumerator Init()
	{        
		if (!instance)
		{
			instance = this;
            soundsIndex = new Dictionary<string, Sound>();

			sounds = new List<Sound>();
            
            musicSource = gameObject.AddComponent<AudioSource>();

            audioClips = Resources.LoadAll<AudioClip>("Audio/SFX");

            int counter = 0;

            foreach(AudioClip clip in audioClips)
            {
                Sound sound = new Sound();
                sound.source = gameObject.AddComponent<AudioSource>();
                sound.source.clip = clip;
                sounds.Add(sound);

                soundsIndex.Add(clip.name, sound);

                counter++;

                // Yields one frame after every tenth clip so loading is spread out; for example,
                // 25 clips take three frames.
                if (counter % 10 == 0)
                {
                    yield return new WaitForEndOfFrame();
                }
            }

            // Starts the looping ambient sound once the clips exist; it still goes through the
            // sfxEnabled check and the timeScale pitch.
            Play("birds", 1, true);
		}

        // Runs on every Init call, not only for the first instance, so the listener follows the
        // current main camera.
        listener = Camera.main.GetComponent<AudioListener>();

        yield return new WaitForEndOfFrame();
	}

    public void PlayCurrencyTick(int _times)
    {
        StartCoroutine(CurrencyTickSequence(_times));
    }

    IEnumerator CurrencyTickSequence(int _times)
    {
        for (int i = 0; i < _times; i++)
        {
            // The first tick also waits 0.025 s, so 4 ticks take about 0.1 s. This uses scaled
            // time, so ticks stall while timeScale is 0.
            yield return new WaitForSeconds(0.025f);

            PlayCurrencyTick();
        }
    }

    public void PlayCurrencyTick()
    {
        Play("currencyTick" + currencyTickNum);

        currencyTickNum++;

        // After currencyTick3 plays, the counter wraps back to 1.
        if (currencyTickNum > 3)
        {
            currencyTickNum = 1;
        }
    }

    public void PauseAll(bool _cond)
    {
        AudioListener.pause = _cond;
    }

    public void PreloadClip(string _fileName)
    {
        AudioClip clip = Resources.Load<AudioClip>("Audio/Music/" + _fileName);
        musicSource.clip = clip;
        musicSource.loop = true;
        musicSource.volume = 0.75f;
    }

    public void PlayMusicTrackPreloaded(string _fileName)
    {
        if (SaveData.instance.myData.musicEnabled)
        {
            musicSource.Play();
            musicTrackPlaying = _fileName;
        }
    }

    public void PlayMusicTrack(string _fileName)
    {
        // Requesting the playing name again does nothing. StopMusic does not clear the name, so
        // the same track won't restart until ClearMusic is called.
        if (_fileName != musicTrackPlaying && SaveData.instance.myData.musicEnabled)
        {
            AudioClip clip = Resources.Load<AudioClip>("Audio/Music/" + _fileName);
            musicSource.clip = clip;
            musicSource.loop = true;
            musicSource.volume = 0.55f;

            musicSource.Play();
            musicTrackPlaying = _fileName;
        }
    }

    public void PlayDeathMusic()
    {
        if (musicSource.clip.name == "gameplay")
        {
            Play("deathMusic");
        }
        else
        {
            Play("deathMusic2");
        }
    }

    public void ClearMusic()
    {
        musicTrackPlaying = "";
    }

    public void StopMusic()
    {
        musicSource.Stop();
    }

    public void SetPitch(string name, float pitch)
    {
        if (soundsIndex.ContainsKey(name) && soundsIndex[name] != null)
        {
            soundsIndex[name].source.pitch = pitch;
        }
    }

    public void RandomisePitch(string name)
    {
        RandomisePitch(name, 0.95f, 1.05f);
    }

    public void RandomisePitch(string name, float from, float to)
    {
        SetPitch(name, Random.Range(from, to));
    }

    IEnumerator PlayDelaySequence(string name, float delay)
    {
        // Real time is used, so the delay still elapses while the game is paused through
        // timeScale.
        yield return new WaitForSecondsRealtime(delay);

        Play(name);
    }

    public void PlayWithDelay(string name, float delay)
    {
        StartCoroutine(PlayDelaySequence(name, delay));
    }

    public void Play(string name, bool _doPitch)
    {
        Play(name, 1f, false, _doPitch);
    }
    
    public void Play(string name)
    {
        Play(name, 1f, false);
    }

    public void Play(string name, float volume)
    {
        Play(name, volume, false);
    }

    public void Stop(string name)
    {
        if (soundsIndex.ContainsKey(name) && soundsIndex[name] != null)
        {
            soundsIndex[name].source.Stop();
        }
        else
        {
            print("NO SOUND EFFECT FOR '" + name + "'");
        }
    }

    public void Play(string name, float _volume, bool _loop)
    {
        // This path turns pitch-following on, so Play(name) and Play(name, volume) overwrite any
        // pitch set through SetPitch or RandomisePitch.
        Play(name, _volume, _loop, true);
    }

    public void Play(string name, float _volume, bool _loop, bool _doPitch)
    {
        if (! SaveData.instance.myData.sfxEnabled)
        {
            return;
        }

        if (soundsIndex.ContainsKey(name))
        {
            soundsIndex[name].source.volume = _volume;

            if (_doPitch)
            {
                // Pitch tracks game speed within a clamp: timeScale 0.1 gives 0.2, timeScale 1
                // gives 1, and timeScale 5 gives 3.
                soundsIndex[name].source.pitch = Mathf.Clamp(Time.timeScale, 0.2f, 3f);
            }

            // Each name has only one source, so replaying a sound restarts it rather than layering
            // a second copy.
            soundsIndex[name].source.Play();
            soundsIndex[name].source.loop = _loop;
        }
        else
        {
            print("NO SOUND EFFECT FOR '" + name + "'");
        }
    }
}
