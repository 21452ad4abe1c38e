/*
 * Singleton holding the creep list filled in the inspector, with lookups by GUID (first match or
 * null) and by list position (index or -1), plus an array of names.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreepCollector : MonoSingleton<CreepCollector>
{
    [SerializeField]
	public List<CreepBase> creeps;

    public CreepBase GetCreepByGUID(string guid)
    {
        foreach (var creepBase in creeps)
        {
            if (creepBase.Guid == guid)
                return creepBase;
        }

        return null;
    }

    public int GetCreepIndex(string guid)
    {
        for (int i = 0; i < this.creeps.Count; i++)
        {
            if (this.creeps[i].Guid == guid)
                return i;
        }

        return -1;
    }

    public string[] GetNames()
    {
        var list = new List<string>();
        foreach (var creep in this.creeps)
        {
            // Names follow list order, so name i and GetCreepIndex results refer to the same
            // creep.
            list.Add(creep.gameObject.name);
        }

        return list.ToArray();
    }
}
