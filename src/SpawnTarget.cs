/*
 * Holds the transforms and argellium mine that make up one enemy route.
 */
using System;
using UnityEngine;

[Serializable]
public class SpawnTarget
{
    public Transform spawn;
    public Transform resource;
    public Transform goal;
    public ArgelliumMine argelliumMine;
}
