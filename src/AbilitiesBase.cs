using UnityEngine;

/// <summary>
/// An ability as it is cast at the aim point: it hits every creep within Range for Damage and
/// drops its AirStrikeBomb children.
/// </summary>
public class AbilitiesBase : GUIDObject
{
    public AbilityName AbilityName;
    public float CooldownTime = 10f;
    public float Range = 3f;
    public float Damage = 10f;

    void Start()
    {
        foreach (Transform creep in MonoSingleton<LevelWaves>.get.transform)
        {
            CreepBase creepBase = creep.GetComponent<CreepBase>();
            Vector3 offset = creep.position - transform.position;
            offset.y = 0f;
            if (creepBase != null && offset.magnitude <= Range)
                creepBase.Hit(Damage);
        }

        foreach (AirStrikeBomb bomb in GetComponentsInChildren<AirStrikeBomb>())
        {
            bomb.AttackTarget();
        }
    }
}
