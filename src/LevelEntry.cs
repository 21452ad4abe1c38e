using UnityEngine;

public class LevelEntry : MonoBehaviour
{
    public string LevelGuid;
    public GameObject UILevelPrefab;

    private LevelBase LevelBase { get; set; }

    void Awake()
    {
        // An unknown GUID logs an error and destroys this object, and the level is not set up.
        LevelBase = MonoSingleton<LevelCollector>.Get().GetLevelByGUID(LevelGuid);

        if (LevelBase == null)
        {
            Debug.LogError(string.Format("Level prefab not found, guid: {0}", LevelGuid));
            Destroy(gameObject);
            return;
        }

        // create singletons
        MonoSingleton<GunCollector>.Create(string.Empty);
        MonoSingleton<LevelRuntimeBalance>.Create(string.Empty);
        MonoSingleton<CooldownManager>.Create(string.Empty);

        // create level ui
        Instantiate(UILevelPrefab);

        // initialize singltons
        MonoSingleton<LevelRuntimeBalance>.Get().Initialize(LevelBase);

        MonoSingleton<AudioManager>.Get().OnLevelWasLoaded(Application.loadedLevel);
    }

    void OnDestroy()
    {
        // destroy singletons
        MonoSingleton<LevelRuntimeBalance>.Destroy();
    }
}
