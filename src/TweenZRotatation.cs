/*
 * Turns the transform about z from from.z to to.z over duration seconds of scaled time. Only the z
 * components are used, and a duration of zero or less jumps straight to to.z.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Tween Z Rotation")]
public class TweenZRotatation : MonoBehaviour {

    public Vector3 from;
    public Vector3 to;
    public float duration;
    public bool Loop;

    private float z;

    private float startTime;
    private Transform mTrans;

    void Start() {
        mTrans = transform;
        startTime = Time.time;
    }

    void Update() {
        float factor = duration > 0f ? Mathf.Clamp01((Time.time - startTime) / duration) : 1f;

        z = Mathf.Lerp(from.z, to.z, factor);
        mTrans.localRotation = Quaternion.Euler(0, 0, z);

        // The factor clamps to 1, where Lerp returns to.z exactly, so with Loop set the rotation
        // restarts from from.z.
        if (Loop && z == to.z)
            startTime = Time.time;
    }
}
