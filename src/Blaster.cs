/*
 * Runs a projectile turret that, while its gun action runs, turns its muzzle toward the first
 * active target. Once the yaw is within ShootTargetAngle and the gun animation has ended, it plays
 * the shot animation, a sound and a short particle burst, and spawns a BlasterBullet. The bullet
 * reads ShootProps, sprite settings and attack back from this component. A named hit effect is
 * parented to the target while firing and destroyed when the action ends.
 */
using UnityEngine;
using System.Collections;
[RequireComponent(typeof(AudioSource))]
public class Blaster : GunTrigger
{
    [System.Serializable]
    public class SoundArray
    {
        [SoundGroup()]
        public string ShootSound;
    }
    
    public GameObject HitEffect;
    public Blaster.SoundArray Sounds;

    public GameObject RicoshetEffect;

    public Rect ShootSpriteCoords = new Rect(0f, 0f, 1f, 1f);
    public Vector2 ShootSpriteSize = Vector2.one;
    /// <summary>
    /// Seconds a spawned bullet may fly before it removes itself.
    /// </summary>
    public float SpriteLiveTime = 2f;

    public float ShootTargetAngle = 12f;
    public MinMax TimeRicochet;
    public Transform[] ShootProps;

    float rotate_muzzle_speed   = 500f;

    float _timeshot             = 0f;
    float _timeRic              = 0f;
    float _TimeRicochet         = 0f;

    Component[] Particles;
    Animation Anim;
    Transform rotate_muzzle;
    string EffectName;
    System.DateTime _start;
    protected void Awake()
    {
        if (!Application.isPlaying) return;

        base.Awake();

        _TimeRicochet = TimeRicochet.Min;

        OnBeginGunAction += new Callback(this.OnBeginAction);
        OnEndGunAction += new Callback(this.OnEndAction);
        gameObject.AddComponent<AudioSource>();
        // The child path and the clip name must exist on the prefab; otherwise this line throws.
        Anim = transform.FindChild("_Dynamic/muzzle/gun/gun_01").GetComponent<Animation>();
        EffectName = "HitBlaster";
        // WrapMode.Once lets the clip stop so Anim.isPlaying turns false, which gates the next
        // shot.
        Anim.animation["blaster_gun"].wrapMode = WrapMode.Once;
    }
    #region Event
    void OnBeginAction()
    {
        // Fires at once only if the last aim check left _isAngleTarget true.
        BlasterShoot();
        StartCoroutine("OnUpdateAction");
    }
    void OnEndAction()
    {
        // Removes the named hit effect from the target still held, if there is one.
        StopCoroutine("OnUpdateAction");
        if (ActiveTarget[0] != null)
        {
            if (ActiveTarget[0].transform.Find(EffectName) != null)
            {
                Destroy(ActiveTarget[0].transform.FindChild(EffectName).gameObject);
            }
        }
    }
    IEnumerator OnUpdateAction()
    {
        while (true)
        {
            // The flag is cleared first, so the first RotateToTarget2 each frame turns at idle
            // speed, and its result decides whether this frame fires.
            _isAngleTarget = false;
            if (ActiveTarget[0] != null)
            {
                RotateToTarget2(_isAngleTarget);
                // Waiting for the clip to end sets the fire rate to one shot per clip length.
                if (_isAngleTarget && !Anim.isPlaying)
                {
                    BlasterShoot();
                    // These calls run with the flag now true, so they turn at attack speed and
                    // recheck the aim.
                    RotateToTarget2(_isAngleTarget);
                    // Only one hit effect per target is kept, found by its name.
                    if (ActiveTarget[0].transform.Find(EffectName) == null)
                    {
                        GameObject he = Instantiate(HitEffect,
                                                ActiveTarget[0].creepMotion.targetPoint.position, ActiveTarget[0].transform.rotation) as GameObject;
                        he.name = EffectName;
                        he.transform.parent = ActiveTarget[0].transform;
                    }
                    RotateToTarget2(_isAngleTarget);

                }
            }
            yield return null;
        }
    }
    void BlasterShoot()
    {
        if (_isAngleTarget)
        {
            Anim.Play("blaster_gun", PlayMode.StopAll);
            _start = System.DateTime.Now;
            if(!string.IsNullOrEmpty(Sounds.ShootSound))
                MasterAudio.PlaySound3DAtTransform(Sounds.ShootSound, transform);
            StartCoroutine(PlayParticleOnce());
            Shoot();
        }
    }

    /// <summary>
    /// Overridden empty, so nothing runs when the base reports its shoot timer updated.
    /// </summary>
    protected override void ShootTimerUpdated()
    {
    }
    #region Shoot Logic
    void Shoot()
    {
        // The bullet is a new object whose Start coroutine flies it, hits and destroys it.
        BlasterBullet b = new GameObject("BlasterBullet").AddComponent<BlasterBullet>();
        b.Blaster = this;
        b.Target = ActiveTarget[0];
    }
    #endregion
    #endregion

    #region Core Logic

    void RotateToTarget2(bool IsAttack)
    {
        if (ActiveTarget[0] == null)
            return;

        var _destinationBarrelRotation = Quaternion.LookRotation(
            ActiveTarget[0].creepMotion.targetPoint.position - muzzleTransform.position);

        if (IsAttack)
            RotationSpeed = DefaultRotationSpeedAttack;
        else
            RotationSpeed = DefaultRotationSpeedIdle;

        // Each frame the muzzle covers a share of the remaining angle, so the turn slows near the
        // target.
        muzzleTransform.rotation = Quaternion.Slerp(muzzleTransform.rotation, _destinationBarrelRotation, Time.deltaTime * RotationSpeed);

        // Only the yaw is compared, across the wrap at 0 and 360 degrees.
        float _yawDifference = Mathf.Abs(Mathf.DeltaAngle(_destinationBarrelRotation.eulerAngles.y, muzzleTransform.eulerAngles.y));
        // Example: a target yaw of 350 and a muzzle yaw of 5 give a DeltaAngle of 15, not 345,
        // which fails the default 12-degree limit.
        if (_yawDifference < ShootTargetAngle)
        {
            _isAngleTarget = true;
        }
        else
        {
            _isAngleTarget = false;
        }
    }
    #endregion
    #region particle fx
    protected override void ToParcticle(bool stat)
    {
        // Emitters are fetched when the array is empty.
        if (Particles == null || Particles.Length < 1)
        {
            Particles = GetComponentsInChildren<ParticleEmitter>();
        }
        foreach (ParticleEmitter part in Particles)
        {
			part.emit = stat;
            // Disables the emitters as well as stopping emission; PlayParticleOnce turns them back
            // on.
            part.enabled = stat;
        }
    }
    IEnumerator PlayParticleOnce()
    {
        foreach (ParticleEmitter part in Particles)
        {
            part.enabled = true;
            part.emit = true;
        }
        // Emits for 0.2 seconds, then stops emission but leaves the emitters enabled so live
        // particles finish.
        yield return new WaitForSeconds(0.2f);
        foreach (ParticleEmitter part in Particles)
        {
            part.emit = false;
        }

    }
    #endregion
    /// <summary>
    /// Returns the target's position shifted on X and Z by separate random amounts between min and
    /// max, keeping its height.
    /// </summary>
    Vector3 NewRandomPos(GameObject tar, float min, float max)
    {
        Vector3 pos = new Vector3(
            tar.transform.position.x + Random.Range(min, max),
            tar.transform.position.y  ,
            tar.transform.position.z + Random.Range(min, max)
            );
        return pos;
    }
    void OnDrawGizmos()
    {
        if (!Application.isPlaying) return;

        if (ActiveTarget[0] == null)
            return;

        Gizmos.color = Color.red;
        Gizmos.DrawLine(muzzleTransform.position, ActiveTarget[0].creepMotion.targetPoint.position);

    }
}
