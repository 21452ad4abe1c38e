/*
 * Singleton holding the gun list filled in the inspector, looked up by GUID or GunName; each
 * lookup scans in list order, returns the first match, and returns null when there is none.
 */
using UnityEngine;
using System.Collections.Generic;

public class GunCollector : MonoSingleton<GunCollector> {

    [SerializeField]
    public List<GunBase> guns;

    public GunBase GetGunByGUID(string guid)
    {
        foreach (var gun in this.guns)
        {
            if (gun.Guid == guid)
                return gun;
        }

        return null;
    }

    public GunBase GetGunByGunName(GunName gunName)
    {
        foreach (var gun in this.guns)
        {
            if (gun.GunName == gunName)
                return gun;   
        }

        return null;
    }    
}
