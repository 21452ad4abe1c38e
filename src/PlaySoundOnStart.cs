/*
 * Plays the named Master Audio sound group once at this transform, on start.
 */
using UnityEngine;

public class PlaySoundOnStart : MonoBehaviour
{
    [SoundGroup]
    public string Sound;

    protected void Start () {
        MasterAudio.PlaySound3DAtTransform(Sound, transform);
    }
}
