/*
 * Keeps one AudioSource's volume in line with the shared VolumeManager settings, and registers
 * with the manager while enabled so that manager-wide changes reach it. Awake records the source's
 * authored volume as the base that the volume setter scales, and it gives one-shot sounds a
 * DestroyAudioOnStop component. Each frame, Update checks whether the world point Parent is in the
 * main camera's view. It silences the sound when the point leaves the view and restores it when
 * the point returns. It then sets audio.volume from the game speed on the PanelGameManage panel.
 */
using UnityEngine;

[AddComponentMenu("Audio/Audio Object")]
public class AudioObject : MonoBehaviour
{
    public enum AudioObjectType {
        GameSound,
        InterfaceSound
    }

    /// <summary>
    /// Base volume taken in Awake before any setter runs; the volume setter multiplies it, so a
    /// value of 1 restores the authored level.
    /// </summary>
    private float _mainVolume;

    private GameManagePanel _gameManagePanel;

    /// <summary>
    /// Gates the volume setter. It stays false until Start, so volume writes made in Awake and
    /// during OnEnable registration leave audio.volume unchanged.
    /// </summary>
    private bool _visible;

    /// <summary>
    /// World position tested against the camera view; leaving it at Vector3.zero turns the
    /// visibility check off.
    /// </summary>
    public Vector3 Parent = Vector3.zero;

    public AudioObjectType type = AudioObjectType.GameSound;

    private void Start () {
        // The panel is looked up by name; if it is missing, every game-speed check in Update is
        // skipped.
        GameObject gameManageObject = GameObject.Find("PanelGameManage");
        if (gameManageObject != null) _gameManagePanel = gameManageObject.GetComponent<GameManagePanel>();

        _visible = true;
        audio.volume = 0.01f * MonoSingleton<VolumeManager>.instance.gameVolume;
    }

    private void Update () {
        if (_gameManagePanel != null && _gameManagePanel.currentGameSpeed < 1f) {
            audio.volume = 0;
        }

        if (Parent != Vector3.zero) {
            Vector3 vector = Camera.main.WorldToViewportPoint(Parent);
            // Inside means in front of the camera (z > 0) with x and y strictly between 0 and 1:
            // viewport (0.5, 0.5, 10) is visible, while (1.2, 0.5, 10) or any point with z = -3 is
            // not.
            if (vector.z > 0f && vector.x > 0f && vector.x < 1f && vector.y > 0f && vector.y < 1f) {
                // Volume is reapplied only on the change from hidden to visible, not on every
                // frame.
                if (!_visible) {
                    _visible = !_visible;
                    switch (type) {
                        case AudioObjectType.GameSound:
                            this.volume = PlayerPrefs.GetFloat("Sound_Volume", 50f);
                            MonoSingleton<VolumeManager>.instance.gameVolume = (int)(PlayerPrefs.GetFloat("Sound_Volume", 50f) * 100f);
                            break;
                        case AudioObjectType.InterfaceSound:
                            this.volume = MonoSingleton<VolumeManager>.instance.interfaceVolume;
                            break;
                    }
                }
            } else if (_visible) {
                // Zero must be written before _visible is cleared, because the setter ignores
                // writes while _visible is false.
                this.volume = 0.0f;
                _visible = !_visible;
            }
        }
        // This runs after the visibility step: the game-speed rule decides the final audio.volume
        // each frame, but leaves a sound that is out of view silent.
        if (_gameManagePanel != null) {
            if (_gameManagePanel.currentGameSpeed < 0.5f) {
                audio.volume = 0;
            } else if (_visible && _gameManagePanel.currentGameSpeed >= 0.5f) {
                audio.volume = 0.01f * MonoSingleton<VolumeManager>.instance.gameVolume;
            }
        }
    }

    private void Awake () {
        _mainVolume = audio.volume;
        switch (type) {
            case AudioObjectType.GameSound:
                this.volume = PlayerPrefs.GetFloat("Sound_Volume", 50f);
                MonoSingleton<VolumeManager>.instance.gameVolume = (int)(PlayerPrefs.GetFloat("Sound_Volume", 50f) * 100f);
                break;
            case AudioObjectType.InterfaceSound:
                this.volume = MonoSingleton<VolumeManager>.instance.interfaceVolume;
                break;
        }

        // Looping sources never stop by themselves, so only non-looping ones destroy themselves
        // when they finish.
        if (!audio.loop) {
            gameObject.AddComponent<DestroyAudioOnStop>();
        }
    }

    void OnEnable() {
        // Registration happens only if the manager already exists; an object enabled earlier is
        // never added to its list.
        if (MonoSingleton<VolumeManager>.isInstantinated) MonoSingleton<VolumeManager>.instance.AddSoundObject(this);
    }

    void OnDisable() {
        if (MonoSingleton<VolumeManager>.isInstantinated) MonoSingleton<VolumeManager>.instance.RemoveSoundObject(this);
    }

    public void StopAndDestroy () {
        audio.Stop();
        // Destroying the GameObject runs OnDisable, which takes this object off the manager's
        // list.
        UnityEngine.Object.Destroy(gameObject);
    }

    public float volume {
        set {
            // Writes are dropped while hidden or while Time.timeScale is zero. Otherwise, for
            // example, a base of 0.8 with a value of 0.5 gives 0.4.
            if (_visible && Time.timeScale > 0) {
                audio.volume = _mainVolume * value;
            }
        }
    }

    public bool IsPlaying {
        get { return (audio == null ? false : audio.isPlaying); }
    }
}
