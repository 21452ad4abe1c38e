/*
 * Makes an object pulse in size around a base scale of 2. Start shrinks it to 1.9. Each Update
 * then moves all three axes by 0.003 per frame. The direction flips when x reaches 2 or drops to
 * 1.6 (80%). After a flip, the `_change` flag stays off until x passes back through the 1.7–1.9
 * band, so one flip can't fire again on the next frames.
 */
using UnityEngine;

public class ArrowPulsation : MonoBehaviour
{
    private const float speed = 0.003f;

    private bool _downScale = true;
    private bool _change = true;
    private Vector3 _startingScale = new Vector3(2f, 2f, 2f);

    void Start()
    {
        gameObject.transform.localScale = _startingScale - new Vector3(0.1f, 0.1f, 0.1f);
    }

    void Update()
    {
        Vector3 scale = gameObject.transform.localScale;
        float step = speed * Scale(_downScale);
        gameObject.transform.localScale = new Vector3(scale.x - step, scale.y - step, scale.z - step);

        // reverse direction once the scale leaves the pulsation range
        if (_change)
        {
            if (scale.x >= _startingScale.x || scale.x <= _startingScale.x * 0.8f)
            {
                _downScale = !_downScale;
                _change = false;
            }
        }
        // The band is strict, so re-arming at 1.7 < x < 1.9 happens well inside the range the flip
        // test watches.
        if (_startingScale.x * 0.95f > scale.x && scale.x > _startingScale.x * 0.85f)
        {
            _change = true;
        }
    }

    private float Scale(bool isDownScale)
    {
        return isDownScale ? 1f : -1f;
    }
}
