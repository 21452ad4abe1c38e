/// <summary>
/// A range of two floats set in the inspector.
/// </summary>
[System.Serializable]
public class MinMax
{
    public float Min;
    public float Max;

    public MinMax(float min, float max)
    {
        Min = min;
        Max = max;
    }
}
