/*
 * A platform slot that holds at most one gun; it counts as empty exactly while no gun is set.
 */
using UnityEngine;


public class PlatformBase : MonoBehaviour
{
    protected GunBase _gun;

    public GunBase Gun
    {
        get { return _gun; }
        protected set { _gun = value; }
    }
        
    public bool isEmpty
    {
        get { return _gun == null; }
    }

    public virtual void SetupTower(GunBase gun) { _gun = gun; }
}
