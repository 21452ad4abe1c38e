/*
 * Turns a death prefab's child parts into flying debris. In Start, each child is either destroyed
 * at once, with a chance of partsPercents, or given a Rigidbody and an impulse. A coroutine then
 * strips the colliders after waitDestroying seconds and destroys the whole object destroyingTime
 * seconds later, 15 s in all by default.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Класс для отображения смерти крипа, разлета деталей
/// </summary>
public class CreepExplosion : MonoBehaviour
{
	public float minForce = 1.0f;			// минимальная сила разлета
	public float maxForce = 2.0f;			// максимальная сила разлета
	public float partsPercents = 50.0f;		// процент дочерних обьектов, которые будут удалены сразу (100 - удалятся все дочернии объекты)
	public float waitDestroying = 10.0f;	// время ожидания перед удалением дочерних объектов
	public float destroyingTime = 5.0f;		// таймаут удаления объекта

	void Start()
	{
		// Destroy is deferred to the end of the frame, so childCount and child indices stay stable
		// while the loop removes parts.
		for (var i = 0; i < transform.childCount; ++i)
		{
			var child = transform.GetChild(i);
			// The integer Random.Range gives 0 to 99. So partsPercents 50 removes a child when the
			// roll is 0 to 49, half the time, and 100 removes every child.
			if (Random.Range(0, 100) < partsPercents)
			{	// дочерний объект случаено не будет подвергнут действию физического движка
				Destroy(child.gameObject);
				continue;
			}

			var rigidbody = child.gameObject.AddComponent<Rigidbody>();
			rigidbody.interpolation = RigidbodyInterpolation.Interpolate;

			var x = Random.Range(minForce, maxForce);
			if (Random.value >= 0.5f)
			{
				x = -x;
			}

			// y is never changed afterwards, so every part is thrown upward.
			var y = Random.Range(minForce, maxForce); ;

			var z = Random.Range(minForce, maxForce);
			if (Random.value >= 0.5f)
			{
				z = -z;
			}

			rigidbody.AddForce(new Vector3(x, y, z), ForceMode.Impulse);
		}
		StartCoroutine(Destroying());
	}

	IEnumerator Destroying()
	{
		yield return new WaitForSeconds(waitDestroying);
		for (var i = 0; i < transform.childCount; ++i)
		{	// дочернии объекты не должны учавствовать в коллизиях, поэтому они удаляются
			var child = transform.GetChild(i);
			var coll = child.gameObject.GetComponent<Collider>();
			// Without its collider, the part's rigidbody, which uses gravity by default, sinks
			// through the ground before the object is removed.
			if (coll != null)
				Destroy(coll);
		}
		yield return new WaitForSeconds(destroyingTime);
		Destroy(gameObject);
	}
}
