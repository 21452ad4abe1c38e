using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the clip on the child named "Animate" in random bursts. In Sync mode the clip instead
/// follows AdminRangeCooler's shared flag. Awake finds the child, so a missing child will fail on
/// first use. Non-sync objects start the clip at speed 0, which freezes it. The routine then
/// switches between AnimationSpeed and 0 for random lengths of time.
/// </summary>
public class AnimationCooler : MonoBehaviour
{
    public bool Sync;
    public float MinTimeStart = 0.25f;
    public float MaxTimeStart = 0.525f;
    public float MinTimePlay = 0.25f;
    public float MaxTimePlay = 0.525f;

    public string RateAnimationName = "Take 001";
    public float AnimationSpeed = 1.0f;

    private Transform _animatedTransform;
    private Animation _animatedObject;

    protected bool StatAnimate = false;

    void Awake()
    {
        if (!Application.isPlaying)
            return;
        _animatedTransform = transform.FindChild("Animate");
        _animatedObject = _animatedTransform.GetComponent<Animation>();
    }

    void Start()
    {
        if (!Sync)
        {
            _animatedObject.Play(RateAnimationName);
            // Speed 0 holds the clip paused on its current frame rather than stopping it.
            _animatedObject.animation[RateAnimationName].speed = 0.0f;
            StartCoroutine(Routine());
        }

    }

    void Update()
    {
        if (Sync)
        {
            // While the flag is on, Play is called every frame; while it is off, Stop is called
            // every frame.
            if (AdminRangeCooler.CoolerStatus)
            {
                _animatedObject.Play(RateAnimationName);
            }
            else
            {
                _animatedObject.Stop();
            }
        }
    }

    public IEnumerator Routine()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(MinTimeStart, MaxTimeStart));
            _animatedObject.animation[RateAnimationName].speed = AnimationSpeed;
            yield return new WaitForSeconds(Random.Range(MinTimePlay, MaxTimePlay));
            _animatedObject.animation[RateAnimationName].speed = 0.0f;
        }
    }


}
