using System.Collections;
using UnityEngine;

/// <summary>
/// A lasting effect on a creep: a child named EffectName, and a hit of Damage every DamageRate
/// seconds for EffetcTime seconds, after which the child and this component are removed.
/// </summary>
public class BafEffect : MonoBehaviour
{
    [System.Serializable]
    public class Baf
    {
        public string EffectName;
        public float Damage;
        public float DamageRate = 0.5f;
        public float EffetcTime = 1f;
        public GameObject Effect;
    }

    private Baf baf;
    private GameObject effect;

    public void CreateBafEffect(Baf aBaf)
    {
        baf = aBaf;
        effect = baf.Effect != null
            ? Instantiate(baf.Effect, transform.position, transform.rotation) as GameObject
            : new GameObject();
        effect.name = baf.EffectName;
        effect.transform.parent = transform;
        StartCoroutine(BafRoutine());
    }

    private IEnumerator BafRoutine()
    {
        CreepBase creep = GetComponent<CreepBase>();
        float time = 0f;
        while (time < baf.EffetcTime)
        {
            yield return new WaitForSeconds(baf.DamageRate);
            time += baf.DamageRate;
            creep.Hit(baf.Damage);
        }
        Destroy(effect);
        Destroy(this);
    }
}
