/*
 * Holds the list of ability definitions filled in the inspector as a singleton, and looks them up
 * by GUID or AbilityName, returning the first match in list order or null when none matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class AbilityCollector : MonoSingleton<AbilityCollector> {

    [SerializeField]
    public List<AbilitiesBase> abilities;

    public AbilitiesBase GetAbilityByGUID(string guid)
    {
        foreach (var ab in this.abilities)
        {
            if (ab.Guid == guid)
                return ab;
        }

        return null;
    }

    public AbilitiesBase GetAbilityByAbilityName(AbilityName abilityName)
    {
        foreach (var ab in this.abilities)
        {
            if (ab.AbilityName == abilityName)
                return ab;
        }

        return null;
    }
}
