// Stand-in for the Master Audio plug-in: a sound group registered by name plays by cloning its
// variation object under the given transform; nothing is heard.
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
    static readonly Dictionary<string, SoundGroupVariation> groups = new Dictionary<string, SoundGroupVariation>();
    static readonly List<KeyValuePair<Transform, SoundGroupVariation>> playing = new List<KeyValuePair<Transform, SoundGroupVariation>>();

    public static bool AppIsShuttingDown;

    /// <summary>What the Master Audio prefab's groups hold in a scene.</summary>
    public static void CreateSoundGroup(string groupName, SoundGroupVariation variation)
    {
        groups[groupName] = variation;
    }

    public static PlaySoundResult PlaySound(string groupName)
    {
        return PlaySound3DAtTransform(groupName, null);
    }

    public static PlaySoundResult PlaySound3DAtTransform(string groupName, Transform sourceTrans)
    {
        SoundGroupVariation original;
        if (groupName == null || !groups.TryGetValue(groupName, out original))
            return null;
        playing.RemoveAll(p => p.Value == null);
        var variation = (SoundGroupVariation)Instantiate(original);
        if (sourceTrans != null)
        {
            variation.transform.parent = sourceTrans;
            variation.transform.localPosition = Vector3.zero;
        }
        variation.VarAudio.Play();
        playing.Add(new KeyValuePair<Transform, SoundGroupVariation>(sourceTrans, variation));
        return new PlaySoundResult { SoundPlayed = true, ActingVariation = variation };
    }

    public static void StopAllSoundsOfTransform(Transform sourceTrans)
    {
        playing.RemoveAll(p => p.Value == null || p.Key == sourceTrans && Stop(p.Value));
    }

    static bool Stop(SoundGroupVariation variation)
    {
        variation.VarAudio.Stop();
        // This stub plays each sound on a fresh clone and destroys that clone when it is stopped.
        // Master Audio itself keeps its variation objects under their group and reuses them.
        Destroy(variation.gameObject);
        return true;
    }
}
