/*
 * Singleton holding the ordered level list from the inspector; lookups by GUID, scene name, index
 * or predecessor return null when nothing matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelCollector : MonoSingleton<LevelCollector> {

    [SerializeField]
    public List<LevelBase> levels;

    public LevelBase GetLevelByGUID(string guid)
    {
        foreach (var level in this.levels)
        {
            if (level.Guid == guid)
                return level;
        }

        return null;
    }

    public LevelBase GetLevelBySceneName(SceneName name)
    {
        foreach (var level in this.levels)
        {
            if (level.SceneName == name)
                return level;
        }

        return null;
    }

    public LevelBase GetLevelByIndex(int index)
    {
        if (index >= 0 && index < this.levels.Count)
            return this.levels[index];

        return null;
    }

    public LevelBase GetNextLevel(SceneName prevLevelName)
    {
        // Stopping one short of the end keeps i + 1 in range; e.g. with three levels, the second
        // returns the third, while the last or an unknown name gives null.
        for (int i = 0, size = this.levels.Count - 1; i < size; i++)
        {
            if (prevLevelName == this.levels[i].SceneName)
                return this.levels[i + 1];
        }

        return null;
    }
}
