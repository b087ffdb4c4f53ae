/*
 * Plays named music and sound-effect clips through a single static Instance. The first
 * SoundManager to wake becomes Instance and loads saved volumes into the sliders, and later ones
 * destroy themselves. Each frame it copies both slider values to the audio sources and saves them
 * to PlayerPrefs. PlayMusic and PlaySFX look up a clip by name and log an error when none matches.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Sound
{
    public string name;

    public AudioClip clip;
}
public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;

    public Sound[] musicSounds, sfxSounds;
    public AudioSource musicSource;
    public AudioSource sfxSource;

    public Slider musicSlider;
    public static float musicSavedValue;
    public Slider sfxSlider;
    public static float sfxSavedValue;

    public void Awake()
    {
        if (Instance == null)
        {
            Instance = this;

            musicSource.enabled = true;
            sfxSource.enabled = true;
            // A missing key reads as 1, so on the very first run both sliders start at full
            // volume.
            sfxSlider.value = PlayerPrefs.GetFloat("sfxVolume", 1);
            musicSlider.value = PlayerPrefs.GetFloat("musicVolume", 1);
        }
        else
        {
            // Any later manager removes itself, so only Instance plays sound.
            Destroy(gameObject);
        }



    }
    private void Start()
    {
        PlayMusic("Background");
    }
    private void Update()
    {
        musicSavedValue = musicSlider.value;
        musicSource.volume = musicSavedValue;
        sfxSavedValue = sfxSlider.value;
        sfxSource.volume = sfxSavedValue;
        PlayerPrefs.SetFloat("musicVolume", musicSavedValue);
        PlayerPrefs.SetFloat("sfxVolume", sfxSavedValue);

    }

    public void PlayMusic(string name)
    {

        // Takes the first entry whose name matches exactly. Playing a new clip replaces the one
        // the source was playing, so each source plays one clip at a time.
        Sound s = Array.Find(musicSounds, x => x.name == name);

        if (s == null)
        {
            Debug.LogError("Sound Not Found");
        }
        else
        {
            musicSource.clip = s.clip;
            musicSource.Play();
        }
    }
    public void PlaySFX(string name)
    {
        Sound s = Array.Find(sfxSounds, x => x.name == name);

        if (s == null)
        {
            Debug.LogError("Sound Not Found");
        }
        else
        {
            sfxSource.clip = s.clip;
            sfxSource.Play();
        }
    }
}
