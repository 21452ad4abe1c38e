/*
 * Adds the death visuals to CreepBase. Awake hides the base Awake, calls it explicitly and then
 * subscribes to OnDie. On death, the body and, for ground creeps, the shadow are hidden, a death
 * effect is spawned, and a remains prefab can be spawned and animated.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Класс крипа, который используется в игре
/// </summary>
public class CreepFinal : CreepBase
{
	public GameObject SpiderPrebaf;			// префаб крыльев и лапок
	public GameObject EffectDie;			// эффект прахового взрыва
	public bool UseRemains				= true;

	protected new void Awake()
	{
		base.Awake();
		OnDie += OnCreepDie;
	}
	
	private void OnCreepDie(object obj)
	{
		// StartCoroutine runs Routine up to its first yield at once, so all visuals are set up
		// before Die's Destroy takes effect at the end of the frame.
		StartCoroutine(Routine());
	}
	
	IEnumerator Routine()
	{
		transform.FindChild("_body").gameObject.SetActive(false);
		if(!flying)
		{	// воздушные не имеют тени
			// Ground creeps need a _shadow child and every creep needs a _body child, or this
			// lookup fails.
			transform.FindChild("_shadow").gameObject.SetActive(false);
		}
		Instantiate(EffectDie , gameObject.transform.position , gameObject.transform.rotation);
		if(UseRemains)
			ExplosionRemains();
		OnDie -= OnCreepDie;
		yield return null;
	}

	void ExplosionRemains()
	{	// Разлет крыльев и лапок
		var obj = Instantiate(SpiderPrebaf , gameObject.transform.position , gameObject.transform.rotation);
		int count = 0;
		for(int i = 0; i < (obj as GameObject).transform.childCount; i++)
		{
			// Range(1,10) yields 1 to 9, so each child has a 4-in-9 chance of being activated, and
			// at most six are.
			if (Random.Range(1,10)>5 && count < 6)
			{
				(obj as GameObject).transform.GetChild(i).gameObject.SetActive(true);
				count++;
			}
		}
		(obj as GameObject).GetComponent<Animation>().Play();
	}
}
