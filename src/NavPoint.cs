/*
 * Marker component whose gizmo hook draws nothing; it adds only a tagged transform.
 */
using UnityEngine;

public class NavPoint : MonoBehaviour
{

    void OnDrawGizmos()
    {
    }
}
