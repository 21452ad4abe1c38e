using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the level's argellium units at ResourceTarget, as many as the level's ArgelliumMines entry
/// of this mine's name gives, and hands them to the creeps that reach it.
/// </summary>
public class ArgelliumMine : MonoBehaviour
{
    public ArgelliumMineName MineName;
    public Transform ResourceTarget;
    public Argellium ArgelliumPrefab;

    private List<Argellium> units = new List<Argellium>();

    void Start()
    {
        foreach (LevelArgelliumMineInfo info in MonoSingleton<LevelRuntimeBalance>.get.levelBase.BalanceInfo.ArgelliumMines)
        {
            if (info.ArgelliumMine != MineName)
                continue;

            for (int i = 0; i < info.Count; i++)
            {
                Argellium unit = Instantiate(ArgelliumPrefab, ResourceTarget.position, Quaternion.identity) as Argellium;
                unit.Mine = this;
                unit.transform.parent = ResourceTarget;
                units.Add(unit);
            }
        }
    }

    /// <summary>
    /// Gives the creep as many units as it can still carry, no more than the mine holds, and
    /// returns how many.
    /// </summary>
    public int StealArgellium(CreepBase creep)
    {
        int count = Mathf.Max(0, Mathf.Min(creep.argelliumCount - creep.stealedArgellium, units.Count));
        for (int i = 0; i < count; i++)
        {
            Argellium unit = units[units.Count - 1];
            units.RemoveAt(units.Count - 1);
            unit.SetTarget(creep);
        }
        return count;
    }

    /// <summary>
    /// Takes back a unit that walked home.
    /// </summary>
    public void RevertArgellium(Argellium unit)
    {
        units.Add(unit);
        unit.SetMineTarget(ResourceTarget);
    }
}
