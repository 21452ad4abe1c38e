/*
 * Holds a locale asset reference and a string lookup table. Unity does not serialize Dictionary
 * fields, so Items is only filled at runtime.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Locale : MonoBehaviour
{
    public UnityEngine.Object LocaleObject;

    public Dictionary<string, string> Items = new Dictionary<string, string>();
}
