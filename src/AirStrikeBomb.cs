/*
 * Drops a bomb straight down at Speed units per second once AttackTarget starts its coroutine.
 * When its height reaches 0.1 or below, it spawns the explosion and spot prefabs at its position
 * and destroys itself.
 */
using UnityEngine;
using System.Collections;
public class AirStrikeBomb : MonoBehaviour {
    public GameObject ExplosionEffect = null;
    public GameObject ExplosionSpot = null;
    public float Speed = 10f;
	public void AttackTarget()
    {
        StartCoroutine(_Update());
    }
    IEnumerator _Update()
    {
        while (true)
        {
            if (transform.position.y > 0.1f)
            {
                transform.Translate(Vector3.down * Speed * Time.deltaTime);
            }
            else
            {
                Instantiate(ExplosionEffect, transform.position, transform.rotation);
                Instantiate(ExplosionSpot, transform.position, transform.rotation);
                Destroy(gameObject);
            }
            yield return null;
        }
    }
}
