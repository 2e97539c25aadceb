/*
 * A singleton that owns the sound-effect and music sources. Each enabled flag is the inverse of
 * its source's mute, and every set saves the flag to PlayerPrefs as 1 or 0.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance { get; private set; }

    [Header("References")]
    [SerializeField] public AudioSource source_sound;
    [SerializeField] AudioSource source_music;
    [SerializeField] AudioClip clip_button;

    public bool SoundEnabled { 
        get => !source_sound.mute; 
        set 
        { 
            source_sound.mute = !value;
            PlayerPrefs.SetInt("SoundEnabled", value ? 1 : 0);
        }
    }

    public bool MusicEnabled
    {
        get => !source_music.mute;
        set
        {
            source_music.mute = !value;
            PlayerPrefs.SetInt("MusicEnabled", value ? 1 : 0);
        }
    }

    void Awake()
    {
        Instance = this;

        // Scales the output of all audio to 0.3.
        AudioListener.volume = 0.3f;

        // With nothing saved, the default is 1 (on). Assigning through the properties both mutes
        // the sources and writes the saved values back.
        SoundEnabled = PlayerPrefs.GetInt("SoundEnabled", 1) == 1;
        MusicEnabled = PlayerPrefs.GetInt("MusicEnabled", 1) == 1;
    }

    public void ToggleSound()
    {
        SoundEnabled = !SoundEnabled;
    }

    public void ToggleMusic()
    {
        MusicEnabled = !MusicEnabled;
    }

    public void OnButtonClicked()
    {
        source_sound.PlayOneShot(clip_button);
    }
}
