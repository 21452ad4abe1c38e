/*
 * Singleton that keeps the list of Locale components set in the Inspector.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocaleBehaviour : MonoSingleton<LocaleBehaviour>
{
    public List<Locale> locales;
}
