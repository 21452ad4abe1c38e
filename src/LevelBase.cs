/*
 * Serializable data that describes a level's setup. The small info classes pair argellium mines
 * with target names and give creep waves their counts and timings. LevelBalanceInfo is a component
 * that gathers them into lists. LevelBase holds the scene, type, starting credits and saved
 * status. It also holds bit-flag masks for guns and abilities, plus per-ability amounts, and finds
 * or creates its LevelBalanceInfo on demand.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LevelArgelliumMineInfo
{
    public ArgelliumMineName ArgelliumMine;

    /// <summary>
    /// Defaults to 16 when a new entry is added in the inspector.
    /// </summary>
    public int Count = 16;
}

[Serializable]
public class LevelGroundTargetInfo
{
    public SpawnTargetName Spawn;
    public ResourceTargetName Resource;
    public GoalTargetName Goal;

    public ArgelliumMineName ArgelliumMine;
}

[Serializable]
public class LevelAirTargetInfo
{
    public SpawnAirTargetName Spawn;
    public ResourceAirTargetName Resource;
    public GoalAirTargetName Goal;

    public ArgelliumMineName ArgelliumMine;
}

[Serializable]
public class LevelCreepWaveInfo
{
    public CreepBase Creep;

    public int Count = 1;

    public float Time = 1f;

    public float Delay = 0.25f;
    
    public float ForceSpeed = 1f;
}

[Serializable]
public class LevelBalanceInfo : MonoBehaviour
{
    public bool NeedRebuild = true;

    public List<LevelArgelliumMineInfo> ArgelliumMines = new List<LevelArgelliumMineInfo>();
    public List<LevelGroundTargetInfo> GroundTargets = new List<LevelGroundTargetInfo>();
    public List<LevelAirTargetInfo> AirTargets = new List<LevelAirTargetInfo>();
    public List<LevelCreepWaveInfo> CreepWaves = new List<LevelCreepWaveInfo>();
}

[Serializable]
public class AbilitiesAmount
{
    public int AirStrike = 1;
    public int ElectricStorm = 1;
    public int SniperShot = 1;
    public int OrbitalStrike = 1;
}

public class LevelBase : GUIDObject
{
    #region Inspector Settings
    public string Title;

    public SceneName SceneName;

    public LevelType Type;

    public int Credits;

    [HideInInspector]
    public LevelStatus LevelStatus;

    /// <summary>
    /// Used as a bit mask: gun N is available when bit N is set, as LevelRuntimeBalance tests with
    /// 1 &lt;&lt; N.
    /// </summary>
    [HideInInspector]
    public GunName AvailableGuns;

    /// <summary>
    /// Same bit-mask scheme as AvailableGuns, indexed by AbilityName.
    /// </summary>
    [HideInInspector]
    public AbilityName AvailableAbilities;

    [HideInInspector]
    public AbilitiesAmount Amount;
    #endregion

    [HideInInspector]
    [SerializeField]
    private LevelBalanceInfo balanceInfo;

    public LevelBalanceInfo BalanceInfo
    {
        // Tries the serialized reference first, then an existing component on this object, and
        // only then adds a new one. A level therefore keeps a single LevelBalanceInfo across
        // repeated calls.
        get
        {
            if (balanceInfo == null)
            {
                balanceInfo = gameObject.GetComponent<LevelBalanceInfo>();
            }
            if (balanceInfo == null)
            {
                balanceInfo = gameObject.AddComponent<LevelBalanceInfo>();
            }
            return balanceInfo;
        }
    }
}
