using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts down the cooldown of each cast ability and tells its callback the time left every frame,
/// the last time with 0; an ability can be cast again once its countdown is over.
/// </summary>
public class CooldownManager : MonoSingleton<CooldownManager>
{
    private class Cooldown
    {
        public AbilityName AbilityName;
        public float TimeLeft;
        public Action<float> Callback;
    }

    private List<Cooldown> cooldowns = new List<Cooldown>();

    public bool CanAddAbility(AbilityName abilityName)
    {
        foreach (Cooldown cooldown in cooldowns)
        {
            if (cooldown.AbilityName == abilityName)
                return false;
        }
        return true;
    }

    public void AddAbility(AbilityName abilityName, float time, Action<float> callback)
    {
        cooldowns.Add(new Cooldown { AbilityName = abilityName, TimeLeft = time, Callback = callback });
    }

    void Update()
    {
        foreach (Cooldown cooldown in cooldowns.ToArray())
        {
            cooldown.TimeLeft = Mathf.Max(0f, cooldown.TimeLeft - Time.deltaTime);
            if (cooldown.Callback != null)
                cooldown.Callback(cooldown.TimeLeft);
            if (cooldown.TimeLeft <= 0f)
                cooldowns.Remove(cooldown);
        }
    }
}
