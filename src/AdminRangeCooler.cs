/*
 * Drives one shared static on/off flag through random on and off periods. Synced coolers read this
 * flag.
 */
using System.Collections;
using UnityEngine;

public class AdminRangeCooler : MonoBehaviour
{

    public float MinTimeStart = 0.25f;
    public float MaxTimeStart = 0.525f;
    public float MinTimePlay = 0.25f;
    public float MaxTimePlay = 0.525f;

    /// <summary>
    /// The flag is static, so every instance writes to the same flag. More than one instance makes
    /// the timing irregular.
    /// </summary>
    public static bool CoolerStatus = false;

    void Start()
    {
		StartCoroutine(Routine());
    }

	public IEnumerator Routine()
	{
		while (true)
		{
			yield return new WaitForSeconds(Random.Range(MinTimeStart, MaxTimeStart));
			CoolerStatus = true;
			yield return new WaitForSeconds(Random.Range(MinTimePlay, MaxTimePlay));
			CoolerStatus = false;
		}
	}
}
