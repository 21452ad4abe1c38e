/*
 * Stores a string and an object reference set in the Inspector.
 */
using System;
using UnityEngine;

public class Content : MonoBehaviour
{
    public string String;
    public UnityEngine.Object Object;
}
