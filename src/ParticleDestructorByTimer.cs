using UnityEngine;

/// <summary>
/// Turns off particle emission after aliveTime seconds. Existing particles keep playing, and the
/// object is not destroyed.
/// </summary>
public class ParticleDestructorByTimer : MonoBehaviour
{
    public float aliveTime = 1.0f;
    private float _timer = 0;

    void Start()
    {
    }

    void Update()
    {
		_timer += Time.deltaTime;        
        if (_timer > aliveTime)
        {
            if (particleEmitter != null)
                particleEmitter.emit = false;
            if (particleSystem != null)
                particleSystem.enableEmission = false;
        }
    }

    /// <summary>
    /// Restarts the countdown, but this class never turns emission back on.
    /// </summary>
    public void ResetTimer()
    {
        _timer = 0.0f;
    }
}
