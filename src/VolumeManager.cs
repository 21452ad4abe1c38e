/*
 * Holds the game, interface and music volumes as integers from 0 to 100. They are read from
 * PlayerPrefs in Awake and written back only by Save. AudioObjects join the list on enable and
 * leave it on disable. On registration, and whenever Update finds that the game or interface value
 * differs from its cached copy, each object of the matching type gets value / 100. Pause mode
 * zeroes gameVolume and relies on that Update pass to pass the change on.
 */
using System.Collections.Generic;
using UnityEngine;

public class VolumeManager : MonoSingleton<VolumeManager>
{
    private List<AudioObject> _objects = new List<AudioObject>();

    /// <summary>
    /// The cached fields hold the last values Update applied; a mismatch signals that a public
    /// volume was changed.
    /// </summary>
    private int _cachedGameVolume;

    private int _cachedPausedGameVolume;

    private int _cachedInterfaceVolume;

    private int _cachedMusicVolume;

    private bool _pauseMode;

    public int gameVolume = 100;

    public int interfaceVolume = 100;

    public int musicVolume = 100;

    private void Awake () {
        // A missing key gives 50.
        gameVolume = PlayerPrefs.GetInt(PrefsNames.Settings_GameVolume, 50);
        interfaceVolume = PlayerPrefs.GetInt(PrefsNames.Settings_InterfaceVolume, 50);
        musicVolume = PlayerPrefs.GetInt(PrefsNames.Settings_MusicVolume, 50);

        // Seeding the caches keeps the first Update from pushing values that registration already
        // applied.
        _cachedGameVolume = gameVolume;
        _cachedInterfaceVolume = interfaceVolume;
        _cachedMusicVolume = musicVolume;
    }

    private void Start () {
    }
    
    private void OnDestroy () {
        _objects.Clear();
        _objects = null;
    }
    
    public void AddSoundObject (AudioObject audioObject) {
		// While the manager is disabled, registrations are ignored, so objects enabled during that
		// time are never tracked.
		if (!enabled)
			return;
		
        // The scale goes from 0 to 1; for example, a gameVolume of 50 gives 0.5.
        if (audioObject.type == AudioObject.AudioObjectType.GameSound)
            audioObject.volume = 0.01f * gameVolume;
        else if (audioObject.type == AudioObject.AudioObjectType.InterfaceSound)
            audioObject.volume = 0.01f * interfaceVolume;

        _objects.Add(audioObject);
    }
    
    public void RemoveSoundObject (AudioObject audioObject) {
		if (!enabled)
			return;
		
        if (gameObject != null && audioObject != null && enabled) {
            _objects.Remove(audioObject);
        }   
    }

    private void Update () {
        #region Volume
        if (_cachedGameVolume != gameVolume || _cachedInterfaceVolume != interfaceVolume) {
            // Values are clamped before caching, so a value of 130 is stored as 100 and does not
            // set off the same change again.
            gameVolume = Mathf.Clamp(gameVolume, 0, 100);
            interfaceVolume = Mathf.Clamp(interfaceVolume, 0, 100);

            _cachedGameVolume = gameVolume;
            _cachedInterfaceVolume = interfaceVolume;

            foreach (AudioObject cachedAudioObject in _objects) {
                if (cachedAudioObject.type == AudioObject.AudioObjectType.GameSound)
                    cachedAudioObject.volume = 0.01f * gameVolume;
                else if (cachedAudioObject.type == AudioObject.AudioObjectType.InterfaceSound)
                    cachedAudioObject.volume = 0.01f * interfaceVolume;
            }
        }
        #endregion

        #region Music
        // Music volume is only clamped and cached; no registered object receives it here.
        if (_cachedMusicVolume != musicVolume) {
            musicVolume = Mathf.Clamp(musicVolume, 0, 100);
            _cachedMusicVolume = musicVolume;
        }
        #endregion
    }

    #region Pause Mode
    /// <summary>
    /// Pause gameVolume
    /// </summary>
    public bool pauseMode {
        get { return _pauseMode; }

        set {
            if (_pauseMode != value) {
                _pauseMode = value;
                Debug.Log("VolumeManager.pauseMode = " + _pauseMode);

                if (_pauseMode) {
                    // The volume is captured only when pause starts, so ending the pause restores
                    // the earlier level (70, then 0, then 70). Any change made during the pause is
                    // overwritten.
                    _cachedPausedGameVolume = this.gameVolume;
                }

                // The next Update sees the changed gameVolume and sends it to all game sounds.
                this.gameVolume = (_pauseMode ? 0 : _cachedPausedGameVolume);
            }
        }
    }
    #endregion

    #region Save
    public void Save () {
        // Writes to the same keys Awake reads; in pause mode the game volume from before the pause.
        PlayerPrefs.SetInt(PrefsNames.Settings_GameVolume, _pauseMode ? _cachedPausedGameVolume : this.gameVolume);
        PlayerPrefs.SetInt(PrefsNames.Settings_InterfaceVolume, this.interfaceVolume);
        PlayerPrefs.SetInt(PrefsNames.Settings_MusicVolume, this.musicVolume);
    }
    #endregion
}
