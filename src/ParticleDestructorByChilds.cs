/*
 * Destroys this object once every child's ParticleEmitter is gone, counting one down for each
 * child.
 */
using System.Collections;
using UnityEngine;

public class ParticleDestructorByChilds : MonoBehaviour
{
    private int _count;

    void Start()
    {
        _count = transform.childCount;

        for (var i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            ParticleEmitter emitter = child.gameObject.GetComponent<ParticleEmitter>();
            StartCoroutine(UpdateEmitter(emitter));
        }
    }

    /// <summary>
    /// The loop waits one frame at a time until the emitter is destroyed. A child with no emitter
    /// counts down after one frame. With no children, nothing ever destroys the object.
    /// </summary>
    IEnumerator UpdateEmitter(ParticleEmitter emitter)
    {
        do
        {
            yield return false;
        }
        while (emitter);
        _count--;

        if (_count == 0)
        {
            Destroy(gameObject);
        }
    }
}
