using System.Collections;
using UnityEngine;

/// <summary>
/// Spins a named child in random bursts, or in Sync mode while AdminRangeCooler's flag is on. The
/// two modes spin around different axes at different rates.
/// </summary>
public class RotateCooler : MonoBehaviour
{
    public bool Sync;
    public float MinTimeStart = 0.25f;
    public float MaxTimeStart = 0.525f;
    public float MinTimePlay = 0.25f;
    public float MaxTimePlay = 0.525f;
    public string NameRotateObject;              // object name for searching

    public float SpeedRotation = 1.0f;

    private Transform _RotateTransform;

    protected bool StatRate = false;

    void Awake()
    {
        if (!Application.isPlaying)
            return;
        _RotateTransform = transform.FindChild(NameRotateObject);
    }

    void Start()
    {
        if (!Sync)
            StartCoroutine(Routine());
    }

    void Update()
    {

        if (Sync)
        {
            if (AdminRangeCooler.CoolerStatus)
            {
                // Rotates around the local z axis at SpeedRotation degrees per second.
                _RotateTransform.Rotate(Vector3.forward, SpeedRotation * Time.deltaTime);
            }
        }
        else
        {
            // Rotates around y 50 times faster. For example, SpeedRotation 1 turns 50 degrees per
            // second.
            if (StatRate) _RotateTransform.Rotate(Vector3.up, SpeedRotation * Time.deltaTime * 50);
        }




    }

    public IEnumerator Routine()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(MinTimeStart, MaxTimeStart));
            StatRate = true;
            yield return new WaitForSeconds(Random.Range(MinTimePlay, MaxTimePlay));
            StatRate = false;
        }
    }


}
