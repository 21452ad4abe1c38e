/*
 * An empty singleton component with no fields or behaviour of its own.
 */
using UnityEngine;

public class AimFix : MonoSingleton<AimFix>
{
}
