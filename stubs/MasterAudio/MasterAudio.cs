// Stand-in for the Master Audio plug-in: sound groups registered by name play their clip on an
// AudioSource under the given transform; nothing is heard.
using System.Collections.Generic;
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Field)]
public class SoundGroupAttribute : System.Attribute
{
}

public class SoundGroupVariation : MonoBehaviour
{
    public AudioSource VarAudio;
}

public class PlaySoundResult
{
    public bool SoundPlayed;
    public SoundGroupVariation ActingVariation;
}

public class MasterAudio : MonoBehaviour
{
    static readonly Dictionary<string, AudioClip> groups = new Dictionary<string, AudioClip>();
    static readonly List<KeyValuePair<Transform, SoundGroupVariation>> playing = new List<KeyValuePair<Transform, SoundGroupVariation>>();

    public static bool AppIsShuttingDown;

    /// <summary>What the Master Audio prefab's groups hold in a scene.</summary>
    public static void CreateSoundGroup(string groupName, AudioClip clip)
    {
        groups[groupName] = clip;
    }

    public static PlaySoundResult PlaySound(string groupName)
    {
        return PlaySound3DAtTransform(groupName, null);
    }

    public static PlaySoundResult PlaySound3DAtTransform(string groupName, Transform sourceTrans)
    {
        AudioClip clip;
        if (groupName == null || !groups.TryGetValue(groupName, out clip))
            return null;
        playing.RemoveAll(p => p.Value == null || !p.Value.VarAudio.isPlaying && Finish(p.Value));
        var go = new GameObject(groupName);
        if (sourceTrans != null)
        {
            go.transform.parent = sourceTrans;
            go.transform.localPosition = Vector3.zero;
        }
        SoundGroupVariation variation = go.AddComponent<SoundGroupVariation>();
        variation.VarAudio = go.AddComponent<AudioSource>();
        variation.VarAudio.clip = clip;
        variation.VarAudio.Play();
        playing.Add(new KeyValuePair<Transform, SoundGroupVariation>(sourceTrans, variation));
        return new PlaySoundResult { SoundPlayed = true, ActingVariation = variation };
    }

    static bool Finish(SoundGroupVariation variation)
    {
        Destroy(variation.gameObject);
        return true;
    }

    public static void StopAllSoundsOfTransform(Transform sourceTrans)
    {
        playing.RemoveAll(p => p.Value == null || p.Key == sourceTrans && Stop(p.Value));
    }

    static bool Stop(SoundGroupVariation variation)
    {
        variation.VarAudio.Stop();
        return Finish(variation);
    }
}
