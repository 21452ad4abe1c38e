using UnityEngine;

public static class MathUtil
{
    /// <summary>
    /// A random point on the ground (y = 0) within the radius around the origin.
    /// </summary>
    public static Vector3 RandomPointInRadius(float radius)
    {
        float angle = Random.Range(0f, Mathf.PI * 2f);
        float distance = radius * Mathf.Sqrt(Random.value);
        return new Vector3(Mathf.Cos(angle) * distance, 0f, Mathf.Sin(angle) * distance);
    }
}
