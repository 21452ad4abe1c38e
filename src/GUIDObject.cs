/*
 * Holds a GUID string that is serialized per instance and runs in edit mode. GenerateGUID returns
 * a new random value but does not assign it.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class GUIDObject : MonoBehaviour
{
    [SerializeField]
    string guid;

    public string Guid {
        get { return guid; }
    }

    public static string GenerateGUID()
    {
        return System.Guid.NewGuid().ToString();
    }
}
