/*
 * Maps each AudioEnum value to an AudioSource on this GameObject and plays, pauses, stops or
 * queries sounds by enum. The first instance to wake claims the static reference and survives
 * scene loads. Every public sound call goes through audioEnumExists, which logs and refuses
 * unmapped or null entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    private Dictionary<AudioEnum, AudioSource> audioSounds;

    private void Awake()
    {
        // Later copies leave instance unchanged and build no sound map.
        if (instance == null)
        {
            instance = this;
            initializeSounds();
            initializeListeners();
            DontDestroyOnLoad(gameObject);
        }
    }

    private void initializeListeners()
    {

    }

    /**
     * Initialie Sounds based on AudioEnum array in editor
     * 
     *          **/
    private void initializeSounds()
    {
        try
        {
            audioSounds = new Dictionary<AudioEnum, AudioSource>();

            AudioSource[] audioSources = GetComponents<AudioSource>();
            var enums = System.Enum.GetValues(typeof(AudioEnum));

            // Pairs by position: the i-th declared enum value gets the i-th AudioSource component.
            // With three values and two sources, the first two are mapped, while the third index
            // throws, is logged, and stays unmapped.
            for (int i = 0; i < enums.Length; i++)
            {
                audioSounds[(AudioEnum)enums.GetValue(i)] = audioSources[i];
            }
        }
        catch (System.IndexOutOfRangeException ex)
        {
            Debug.LogException(ex);
        }
    }

    /**
     *Check for sound is playing.
     **/
    public bool? isSoundPlaying(AudioEnum sound)
    {
        if (audioEnumExists(sound))
            return audioSounds[sound].isPlaying;

        // null tells an unavailable sound apart from one that is simply not playing.
        return null;
    }

    /**
     *Check for sound enum exists and plays it.
     **/
    public void playSound(AudioEnum sound, double delay = 0)
    {
        if (audioEnumExists(sound) == true)
            audioSounds[sound].PlayScheduled(delay);
    }

    /**
     * Pause sound
     **/
    public void pauseSound(AudioEnum sound)
    {
        if (audioEnumExists(sound) == true)
            audioSounds[sound].Pause();
    }

    /**
     * Stop sound
     **/
    public void stopSound(AudioEnum sound)
    {
        if (audioEnumExists(sound) == true)
            audioSounds[sound].Stop();
    }

    public AudioSource getSource(AudioEnum sound)
    {
        if (audioEnumExists(sound))
            return audioSounds[sound];

        return null;
    }

    public void setGlobalVolume(int volume)
    {
        // AudioListener.volume spans 0 to 1, so 0 mutes and 1 is full volume.
        AudioListener.volume = volume;
    }

    /**
     *Check sound enum exists.
     **/
    private bool audioEnumExists(AudioEnum sound)
    {
        if (audioSounds.ContainsKey(sound) == false || audioSounds[sound] == null)
        {
            Debug.LogError("Requested sound not available " + sound);
            return false;
        }

        return true;
    }
}
