/*
 * Homes a missile on the creep set by AttackTarget: each frame it faces the creep and moves
 * forward at Speed. Within one unit it spawns an explosion and hits the creep. It flies straight
 * once the target is gone and removes itself after AliveTime seconds.
 */
using UnityEngine;
using System.Collections;
public class MissileRacket : MonoBehaviour {

    public GameObject ExplosionPrebaf;
    public float Speed = 10f;
    public float AliveTime = 10f;

    private float _currentTime = 0f;
    private CreepBase target;
    private float attack;
	public void AttackTarget(CreepBase _target, float _attack)
    {
        target = _target;
        attack = _attack;

        StartCoroutine(_Update());
    }
    IEnumerator _Update()
    {
        while (true)
        {

            _currentTime += Time.deltaTime;
            // Example: with AliveTime 10 at 60 fps, the flight ends after about 600 frames even
            // without a hit.
            if (_currentTime >= AliveTime)
            {
                Destroy(gameObject);
            }
            else
            {
                if (target != null)
                {
                    transform.LookAt(target.transform.position);
                    transform.Translate(Vector3.forward * Speed * Time.deltaTime);

                    if (Vector3.Distance(transform.position, target.transform.position) < 1f)
                    {
                        Instantiate(ExplosionPrebaf, transform.position, transform.rotation);
                        target.Hit(attack);

                        Destroy(gameObject);
                    }
                }
                else
                {
                    // With the target gone, the missile keeps its last heading until its time runs
                    // out.
                    transform.Translate(Vector3.forward * Speed * Time.deltaTime);
                }
            }
            yield return null;
        }
    }
}
