/*
 * Holds scene references to a curve's begin, end and control transforms.
 */
using UnityEngine;

public class CurvePath : MonoBehaviour {

    public Transform begin;
    public Transform end;
    public Transform control;
}
