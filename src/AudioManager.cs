/*
 * Persistent audio component. It survives scene loads, takes the required AudioSource, and in
 * Awake reads the saved music and sound volumes from PlayerPrefs. Each volume defaults to 50 when
 * nothing has been saved.
 */
using UnityEngine;


[System.Serializable]
[RequireComponent(typeof(AudioSource))]
public class AudioManager : MonoSingleton<AudioManager>
{
    public GameObject oneShotPrefab;
    public AudioClip MenuMusic;
    public AudioClip LevelMusic;

    AudioSource audioSource;

    private float musicVolume;
    private float soundVolume;

    AudioSource _audioSource;

    public float MusicVolume
    {
        get
        {
            return musicVolume;
        }
        set
        {
            OnMusicVolumeChanged(value, true);
        }
    }


    public float SoundVolume
    {
        get
        {
            return soundVolume;
        }
        set
        {
            OnSoundVolumeChanged(value, true);
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        audioSource = gameObject.GetComponent<AudioSource>();
        // RequireComponent only adds the source in the editor, so the code still warns if it is
        // missing at runtime.
        if (!audioSource)
        {
            Debug.LogWarning("Audio Manager has no Audio Source component attached!");
        }

        OnMusicVolumeChanged(PlayerPrefs.GetFloat("Music_Volume", 50f), false);
        OnSoundVolumeChanged(PlayerPrefs.GetFloat("Sound_Volume", 50f), false);
    }

    void Start()
    {

    }

    public void PlayMusic(AudioClip clip)
    {
        if (audioSource.clip == clip && audioSource.isPlaying)
            return;
        audioSource.clip = clip;
        audioSource.loop = true;
        audioSource.volume = musicVolume;
        audioSource.Play();
    }

    /// <summary>
    /// Level scenes, which hold a LevelEntry, get the level music; every other scene the menu music.
    /// </summary>
    public void OnLevelWasLoaded(int level)
    {
        PlayMusic(FindObjectOfType(typeof(LevelEntry)) != null ? LevelMusic : MenuMusic);
    }

    void Update()
    {
        if (_audioSource != null)
        {
            if (!_audioSource.loop && !_audioSource.isPlaying)
            {
            }
        }
    }

    public void OnMusicVolumeChanged(float newVolume, bool record)
    {
        musicVolume = newVolume;
        if (audioSource)
            audioSource.volume = musicVolume;
        if (record)
        {
            PlayerPrefs.SetFloat("Music_Volume", musicVolume);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Game sounds follow at once through VolumeManager, which counts 0..100.
    /// </summary>
    public void OnSoundVolumeChanged(float newValue, bool record)
    {
        soundVolume = newValue;
        if (MonoSingleton<VolumeManager>.isInstantinated)
            MonoSingleton<VolumeManager>.instance.gameVolume = (int)(soundVolume * 100f);
        if (record)
        {
            PlayerPrefs.SetFloat("Sound_Volume", soundVolume);
            PlayerPrefs.Save();
        }
    }

    void OnApplicationQuit()
    {
    }
}
