/*
 * Fires missiles from a rocket turret. While the base gun action runs, a coroutine turns the
 * muzzle toward slot 0. Every rate seconds it launches a missile from one of two props in turn,
 * handing it the target and attack value. Beginning the action on one named level also ends a
 * missile tutorial and records that in PlayerPrefs.
 */
using System.Collections;
using UnityEngine;

public class RocketTurret : GunTrigger
{
    #region RocketTurret
    public GameObject Missile;

    [System.Serializable]
    public class SoundArray
    {
        [SoundGroup]
        public string ShootSound;
    }; public SoundArray Sounds;

    float _timeshot;
    Transform prop1;
    Transform prop2;
    bool _prop;
    #endregion

    protected void Awake()
    {
        if (!Application.isPlaying)
        {
            return;
        }

        base.Awake();

        OnBeginGunAction += OnBeginAction;
        OnEndGunAction += OnEndAction;

        // Both props must exist under these paths; the coroutine uses them without a null check.
        prop1 = transform.FindChild("_Dynamic/muzzle/shoot_props/prop1");
        prop2 = transform.FindChild("_Dynamic/muzzle/shoot_props/prop2");
    }

    private void OnBeginAction()
    {
        StartCoroutine("OnUpdateAction");

        // On that level only, a turret that begins firing marks the missile tutorial done and
        // closes it.
        if (Application.loadedLevelName == "Level_A11")
        {
            MissileTutorial _missileTutorial = GameObject.Find("UILevel(Clone)").GetComponent<MissileTutorial>();
            if (_missileTutorial != null)
            {
                PlayerPrefs.SetInt("MissileTutorial", 1);
                _missileTutorial.EndTutorial();
            }
        }
    }

    private void OnEndAction()
    {
        StopCoroutine("OnUpdateAction");
    }

    private IEnumerator OnUpdateAction()
    {
        while(true)
        {
            
            if (ActiveTarget[0] != null)
            {
                RotateToTarget();
            }

            // Here rate is used as-is as seconds between shots. With no target a full timer just
            // waits, so a new target is fired at on its first frame.
            if (_timeshot < rate)
            {
                _timeshot += Time.deltaTime;
            }
            else if (ActiveTarget[0] != null)
            {
                // _prop starts false, so the first missile leaves from prop2 and the props
                // alternate after that.
                if (_prop)
                {
                    RocketShot(prop1);
                    prop1.GetComponentInChildren<ParticleEmitter>().Emit();
                    _prop = false;

                }
                else
                {
                    RocketShot(prop2);
                    prop2.GetComponentInChildren<ParticleEmitter>().Emit();
                    _prop = true;
                }
                
                _timeshot = 0;

            }
            yield return null;
        }
    }

    void RocketShot(Transform prop)
    {
        GameObject rocket = (GameObject)Instantiate(Missile, prop.position, muzzleTransform.rotation);

        // The missile is handed the slot 0 creep and the attack value.
        rocket.GetComponent<MissileRacket>().AttackTarget(ActiveTarget[0], attack);

        if (!string.IsNullOrEmpty(Sounds.ShootSound))
        {
            MasterAudio.PlaySound3DAtTransform(Sounds.ShootSound, transform);
        }
    }

    void RotateToTarget()
    {
        // Aims at the creep's root position rather than its targetPoint.
        Quaternion fromRotation =
            Quaternion.LookRotation(ActiveTarget[0].transform.position - muzzleTransform.position);
        
        muzzleTransform.rotation = Quaternion.Slerp(muzzleTransform.rotation, fromRotation, Time.deltaTime * RotationSpeed);
    }

    void OnDrawGizmos()
    {
        if (!Application.isPlaying)
        {
            return;
        }

        if (ActiveTarget[0] == null)
            return;

        Gizmos.color = Color.red;

        Gizmos.DrawLine(muzzleTransform.position, ActiveTarget[0].creepMotion.targetPoint.position);
    }
}
