/*
 * Drives a single-target machine gun. While the base gun action runs, a coroutine turns the muzzle
 * toward slot 0. Once it is aimed within ShootTargetAngle, the coroutine turns on particle
 * emitters, tracer sprites, a spinning barrel, a hit effect on the creep and random ricochets,
 * with start, loop and stop sounds around the burst. Damage is dealt in ShootTimerUpdated, not in
 * the coroutine. RotateToTarget2 sets the aim flag _isAngleTarget, and the stop sound's spin-down
 * holds the coroutine until it ends. Ending the action turns everything off and releases the
 * tracer sprites.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MachineGun : GunTrigger
{
    #region Machine Gun
    public GameObject HitEffect;
    public GameObject RicoshetEffect;
    /// <summary>
    /// Range of seconds between ricochet effects; a new interval is drawn after each one.
    /// </summary>
    public MinMax TimeRicochet;

    [System.Serializable]
    public class SoundArray
    {
        [SoundGroup]
        public string ShootStartSound;
        [SoundGroup]
        public string ShootLoopSound;
        [SoundGroup]
        public string ShootStopSound;
    }; public SoundArray Sounds;

    public Rect         ShootSpriteCoords   = new Rect(0, 0, 1, 1);
    public MinMax       ShootSpriteWidth    = new MinMax(0.5f, 1.0f);
    public Transform[]  ShootProps;
    private Sprite[]    shootSprites;

    public float ShootTargetAngle = 12.0f;
    GameObject _ricochet;
    Component[] Particles;   
    
    float _timeshot;
    float _timeRic = 0;
    float _TimeRicochet;
    /// <summary>
    /// Barrel spin in degrees per second. It is reset to 500 while firing and run down during the
    /// stop sound.
    /// </summary>
    float rotate_muzzle_speed = 500;

    Animation Anim;
    private PlaySoundResult soundResult;
    private bool isStartSoundPlayed;

    Transform rotate_muzzle;
    #endregion

    private string EffectName;

    protected void Awake()
    {
        if (!Application.isPlaying)
        {
            return;
        }

        base.Awake();

        // The first ricochet waits the minimum interval; later ones use random intervals.
        _TimeRicochet = TimeRicochet.Min;        
        
        OnBeginGunAction += OnBeginAction;
        OnEndGunAction += OnEndAction;
        
        // The spinning barrel is optional; MuzzleGunRotate is only called when it exists.
        if (transform.FindChild("_Dynamic/muzzle/rotate_muzzle") != null)
            rotate_muzzle = transform.FindChild("_Dynamic/muzzle/rotate_muzzle");
        
        EffectName = "HitGun";

       
        CreateShootSprites();
    }

    void CreateShootSprites()
    {
        shootSprites = new Sprite[ShootProps.Length];
        for (int i = 0; i < ShootProps.Length; i++)
        {
            // The UV origin starts at zero here. The x origin is set from ShootSpriteCoords on the
            // first tracer update.
            shootSprites[i] = MonoSingleton<GunSpriteManager>.get.SpriteMgr.AddSprite(ShootProps[i].gameObject, 0.0f, 0.0f, Vector2.zero, new Vector2(ShootSpriteCoords.width, ShootSpriteCoords.height), false);
            shootSprites[i].hidden = true;
        }
    }

    protected void OnDestroy()
    {
        if (!MasterAudio.AppIsShuttingDown)
        {
            MasterAudio.StopAllSoundsOfTransform(transform);
        }
    }

    void OnBeginAction()
    {
        // Emitters are collected on each begin. ToParcticle walks this array, so it must not run
        // before the first begin.
        Particles = GetComponentsInChildren(typeof(ParticleEmitter));
        // OnEndAction releases the tracer sprites, so a begin after an end makes them again.
        if (shootSprites == null)
            CreateShootSprites();
        StartCoroutine("OnUpdateAction");
    }

    void OnEndAction()
    {
        StopCoroutine("OnUpdateAction");
        // Runs before the sprites are released below, because ToParcticle hides every entry of
        // shootSprites.
        ToParcticle(false);
        isStartSoundPlayed = false;
        soundResult = null;
        MasterAudio.StopAllSoundsOfTransform(transform);       
        
        
		for (int i = 0; i < ShootProps.Length; i++)
		{
            MonoSingleton<GunSpriteManager>.get.SpriteMgr.RemoveSprite(shootSprites[i]);
            shootSprites[i] = null;
		}
        shootSprites = null;

        // Only the creep still in slot 0 is checked for the hit effect.
        if (ActiveTarget[0] != null && ActiveTarget[0].transform.Find(EffectName) != null)
        {            
            Destroy(ActiveTarget[0].transform.FindChild(EffectName).gameObject);
        }
    }

    IEnumerator OnUpdateAction()
    {
        while(true)
        {
            
            if (ActiveTarget[0] == null)
            {
                ToParcticle(false);
                
                // When the target is lost while a sound plays, the stop sound replaces it. While
                // the stop sound plays, the barrel spin drops by 300 degrees per second every
                // second, so 500 falls to 200 after one second. The coroutine stays in this inner
                // loop, so a new target is not handled until the sound ends.
                if (soundResult != null && soundResult.ActingVariation.VarAudio.isPlaying)
                {
                    MasterAudio.StopAllSoundsOfTransform(transform);
                    if (!string.IsNullOrEmpty(Sounds.ShootStopSound))
                    {
                        soundResult = MasterAudio.PlaySound3DAtTransform(Sounds.ShootStopSound, transform);
                        if (soundResult != null && soundResult.SoundPlayed)
                        {
                            while (soundResult.ActingVariation.VarAudio.isPlaying)
                            {
                                rotate_muzzle_speed -= Time.deltaTime * 300;
                                if (rotate_muzzle != null)
                                    MuzzleGunRotate(rotate_muzzle_speed);
                                yield return null;
                            }
                        }
                    }
                        
                    // Cleared so that the next target's first RotateToTarget2 call turns at the
                    // idle speed.
                    _isAngleTarget = false;
                }
                isStartSoundPlayed = false;
                soundResult = null;
            }
            else
            {
                RotateToTarget2(_isAngleTarget);
                if (_isAngleTarget)
                {
                    ToParcticle(true);
                    rotate_muzzle_speed = 500;

                    // The start sound plays once per engagement. isStartSoundPlayed is cleared
                    // only when the target slot empties or the action ends.
                    if (!string.IsNullOrEmpty(Sounds.ShootStartSound) && soundResult == null && isStartSoundPlayed == false)
                    {
                        isStartSoundPlayed = true;
                        soundResult = MasterAudio.PlaySound3DAtTransform(Sounds.ShootStartSound, transform);

                        if (soundResult != null && soundResult.SoundPlayed)
                        {
                            // While the start sound plays, the muzzle keeps tracking, but tracers,
                            // hit effect, ricochets and barrel spin wait until the sound ends.
                            while (soundResult.ActingVariation.VarAudio.isPlaying)
                            {
                                RotateToTarget2(_isAngleTarget);
                                yield return null;
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(Sounds.ShootLoopSound))
                    {
                        // The loop sound starts again only after whatever sound was playing has
                        // finished, including the start sound.
                        if (soundResult == null || !soundResult.ActingVariation.VarAudio.isPlaying)
                        {                            
                            soundResult = MasterAudio.PlaySound3DAtTransform(Sounds.ShootLoopSound, transform);
                        }
                    }

                    for (int i = 0; i < shootSprites.Length; i++)
                    {
                        // The int overload of Random.Range excludes its maximum, so each axis gets
                        // -1 or 0 degrees of jitter.
                        ShootProps[i].transform.localEulerAngles = new Vector3(Random.Range(-1, 1), Random.Range(-1, 1), 0);

                        if (shootSprites[i].hidden == true)
                            shootSprites[i].hidden = false;

                        if (ShootProps[i] != null && ActiveTarget[0] != null)
                        {
                            // Tracers keep the prop's own facing. Only their length follows the
                            // target distance, with the sprite centered halfway along it.
                            float distance = Vector3.Distance(ShootProps[i].position, ActiveTarget[0].creepMotion.targetPoint.position);

                            shootSprites[i].offset = Vector3.forward * distance / 2;
                            // Same UV scroll as the laser: 100 units per second along the tracer.
                            float offsetY = shootSprites[i].lowerLeftUV.y - 100.0f * Time.deltaTime;
                            shootSprites[i].lowerLeftUV = new Vector2(ShootSpriteCoords.x, offsetY);
                            shootSprites[i].uvDimensions = new Vector2(ShootSpriteCoords.width, 1.0f);

                            shootSprites[i].SetSizeXZ(UnityEngine.Random.Range(ShootSpriteWidth.Min, ShootSpriteWidth.Max), distance);
                        }
                    }

                    // A single HitGun child per creep, found by name, so the effect is not
                    // duplicated every frame.
                    if (ActiveTarget[0] != null && ActiveTarget[0].transform.Find(EffectName) == null && HitEffect != null)
                    {
                        var he = Instantiate(HitEffect, ActiveTarget[0].creepMotion.targetPoint.position, ActiveTarget[0].transform.rotation);
                        he.name = EffectName;
                        (he as GameObject).transform.parent = ActiveTarget[0].transform;
                    }

                    GunRicochet();

                    if (rotate_muzzle != null)
                    {                      
                        MuzzleGunRotate(rotate_muzzle_speed);
                    }
                    // A second turn step this frame, which also refreshes _isAngleTarget for the
                    // next pass.
                    RotateToTarget2(_isAngleTarget);
                }
                else
                {
                    // Not yet aimed: _isAngleTarget is false here, so emitters and tracers stay
                    // off while the muzzle turns.
                    ToParcticle(_isAngleTarget);
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Damage path: applies attack to the slot 0 creep and reports it to GraphDamage. An empty slot
    /// does nothing.
    /// </summary>
    protected override void ShootTimerUpdated()
    {
        if (ActiveTarget[0] != null)
        {
            ActiveTarget[0].Hit(attack);
            GraphDamage(attack);
        }
    }

    void GunRicochet()
    {   
        // Accumulates frame time. Subtracting the interval keeps the overshoot, so an interval of
        // 0.3 with 0.32 accumulated leaves 0.02 toward the next one. Flying creeps get no
        // ricochet, but the timer still rolls over.
        if (_timeRic < _TimeRicochet)
            _timeRic += Time.deltaTime;
        else
        {
            if (ActiveTarget[0] != null && !ActiveTarget[0].flying)
            {
                _ricochet = (GameObject)Instantiate(RicoshetEffect, NewRandomPos(ActiveTarget[0].gameObject, 0, 0.8f), ActiveTarget[0].transform.rotation);
            }

            _timeRic -= _TimeRicochet;
            _TimeRicochet = Random.Range(TimeRicochet.Min, TimeRicochet.Max);


        }
    }

    void RotateToTarget2(bool IsAttack)
    {
        if (ActiveTarget[0] == null)
            return ;

        if (IsAttack)
            RotationSpeed = DefaultRotationSpeedAttack;
        else
            RotationSpeed = DefaultRotationSpeedIdle;

        Quaternion fromRotation = Quaternion.LookRotation(ActiveTarget[0].creepMotion.targetPoint.position - muzzleTransform.position);

       
        // Moves a fixed fraction of the remaining angle per frame. RotationSpeed 5 at 60 fps
        // closes about 8 percent, so the turn slows as it nears the target.
        muzzleTransform.rotation = Quaternion.Slerp(muzzleTransform.rotation, fromRotation, Time.deltaTime * RotationSpeed);

        // Compares only yaw, across the 0/360 wrap; firing begins once the muzzle is within
        // ShootTargetAngle degrees.
        _isAngleTarget = Mathf.Abs(Mathf.DeltaAngle(fromRotation.eulerAngles.y, muzzleTransform.eulerAngles.y)) < ShootTargetAngle;
        
    }

    /// <summary>
    /// Needs both Particles and shootSprites to be set, so it may run only after OnBeginAction and
    /// before the sprites are released.
    /// </summary>
    void ToParcticle(bool stat)
    {
        foreach (ParticleEmitter item in Particles)
        {
            item.emit = stat;
        }

        for (int i = 0; i < shootSprites.Length; i++)
        {
            shootSprites[i].hidden = !stat;
        }
    }

    void MuzzleGunRotate(float speed)
    {
        rotate_muzzle.Rotate(Vector3.forward, speed * Time.deltaTime, Space.Self);
    }

    private Vector3 NewRandomPos(GameObject tar, float min, float max)
    {
        // Offsets x and z by independent values in [min, max] and keeps the creep's height. With 0
        // and 0.8, the ricochet lands only on the positive x and z side.
        Vector3 newPos = new Vector3((tar.transform.position.x + (Random.Range(min, max))), tar.transform.position.y, (tar.transform.position.z + (Random.Range(min, max))));
        return newPos;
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
