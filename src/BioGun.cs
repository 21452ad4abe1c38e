/*
 * Runs a beam turret that, while its gun action is active, turns its muzzle and ring toward the
 * first active target and draws stretched beam sprites to it. On a fire timer it hits that target
 * and every creep inside a splash radius. A child object with a RadiusCollider is moved onto the
 * current target and keeps BioTargets filled through enter and exit callbacks. Each creep in that
 * list also gets a BafEffect built from Bio. OnBeginAction and OnEndAction, hooked to the base
 * class events in Awake, start and stop the two per-frame coroutines and create and release the
 * beam sprites and sound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class BioGun : GunTrigger
{
    /// <summary>
    /// Holds the sound group played while the beam fires; an empty name turns the shot sound off.
    /// </summary>
    [System.Serializable]
    public class SoundArray
    {
        [SoundGroup()]
        public string ShootSound;
    }

    /// <summary>
    /// Effect settings given to each creep in the splash; Awake sets its Damage from attack once.
    /// </summary>
    public BafEffect.Baf Bio;
    public SoundArray Sounds;

    /// <summary>
    /// Largest yaw gap, in degrees, between muzzle aim and target at which the beam counts as on
    /// target.
    /// </summary>
    public float ShootTargetAngle = 12f;
    /// <summary>
    /// Radius given to the splash collider made in CreateRadius.
    /// </summary>
    public float RangeSplash = 1.5f;
    /// <summary>
    /// One beam sprite is made per entry, anchored to that transform's object.
    /// </summary>
    public Transform[] ShootProps;
    public Rect ShootSpriteCoords = new Rect(0f, 0f, 1f, 1f);
    public MinMax ShootSpriteWidth = new MinMax(0.5f, 1f);
    Sprite[] shootSprites;
    [HideInInspector()]
    public List<CreepBase> BioTargets = new List<CreepBase>();
    GameObject BioRadius;
    Transform childRing;
    Component[] Particles;
    PlaySoundResult soundResult;
    /// <summary>
    /// Seconds gathered toward the next hit; BioRoutine fires once this is no longer below rate.
    /// </summary>
    float _timeshot;

    protected void Awake()
    {
        // Skips setup outside play mode, so nothing is created while editing.
        if (!Application.isPlaying) return;

        base.Awake();

        Bio.Damage = attack;

        OnBeginGunAction += new Callback(this.OnBeginAction);
        OnEndGunAction += new Callback(this.OnEndAction);

        _timeshot = 0f;
        gameObject.AddComponent<AudioSource>();
        // The splash radius starts parented to the gun and moves to a target on the first BioShot.
        CreateRadius();

        childRing = transform.FindChild("_Dynamic/ChildRing");
        CreateShootSprites();
    }

    void CreateShootSprites()
    {
        shootSprites = new Sprite[ShootProps.Length];
        for (int i = 0; i < ShootProps.Length; i++)
        {
            // Sprites start with zero offset and hidden; OnUpdateAction sizes and shows them only
            // while firing.
            shootSprites[i] = MonoSingleton<GunSpriteManager>.get.SpriteMgr.AddSprite(
                ShootProps[i].gameObject, 0f, 0f, Vector2.zero,
                new Vector2(
                    ShootSpriteCoords.width, 
                    ShootSpriteCoords.height), 
                        false);
            shootSprites[i].hidden = true;
        }
    }
    void OnBeginAction()
    {
        // OnEndAction releases the beam sprites, so a begin after an end makes them again.
        if (shootSprites == null)
            CreateShootSprites();
        // Emitters are looked up on each begin because ToParcticle iterates this array.
        Particles = GetComponentsInChildren<ParticleEmitter>();
        // Started by name so OnEndAction can stop them with StopCoroutine(string).
        StartCoroutine("OnUpdateAction");
        StartCoroutine("BioRoutine");
    }
    void OnEndAction()
    {
        StopCoroutine("OnUpdateAction");
        StopCoroutine("BioRoutine");

        ToParcticle(false);
        soundResult = null;

        // Silences a shot sound still playing, since nothing else stops it once the coroutines
        // end.
        MasterAudio.StopAllSoundsOfTransform(transform);

        // shootSprites is set to null below; OnBeginAction makes the sprites again.
        StartCoroutine(RotateChildRingToZero());

        for (int i = 0; i < ShootProps.Length; i++)
        {
            MonoSingleton<GunSpriteManager>.get.SpriteMgr.RemoveSprite(shootSprites[i]);
            shootSprites[i] = null;
        }
        shootSprites = null;
    }
    IEnumerator OnUpdateAction()
    {
        while (true)
        {
            // With no target, emitters follow the last aim flag, sound stops and every beam hides.
            // The flag then clears, so the next frame turns the emitters off.
            if (ActiveTarget[0] == null)
            {
                ToParcticle(_isAngleTarget);

                MasterAudio.StopAllSoundsOfTransform(transform);
                soundResult = null;

                for (int i = 0; i < shootSprites.Length; i++)
                {
                    if (!shootSprites[i].hidden)
                        shootSprites[i].hidden = true;
                }

                _isAngleTarget = false;
            }
            else
            {
                // RotateToTarget2 picks its turn speed from last frame's aim flag, then sets the
                // flag for this frame.
                RotateToTarget2(_isAngleTarget);
                if (_isAngleTarget)
                {
                    ToParcticle(_isAngleTarget);
                    BioShot();

                    if (!string.IsNullOrEmpty(Sounds.ShootSound))
                    {
                        // Plays the sound again only after the previous play has stopped, so one
                        // instance runs at a time.
                        if (soundResult == null || !soundResult.ActingVariation.VarAudio.isPlaying)
                        {
                            soundResult = MasterAudio.PlaySound3DAtTransform(Sounds.ShootSound, transform);
                        }
                    }

                    for(int i = 0; i < shootSprites.Length; i++)
                    {
                        // Random.Range on ints excludes the maximum, so each prop jitters to -1 or
                        // 0 degrees on X and Y.
                        ShootProps[i].transform.localEulerAngles = new Vector3(Random.Range(-1, 1), Random.Range(-1, 1), 0f);
                        if (shootSprites[i].hidden)
                            shootSprites[i].hidden = false;

                        // The sprite is pushed forward half the distance and sized the full
                        // distance along Z, so it stretches from the prop toward the target point.
                        float distance = Vector3.Distance(ShootProps[i].transform.position, ActiveTarget[0].creepMotion.targetPoint.position);
                        shootSprites[i].offset = Vector3.forward * distance / 2f;

                        // Lowers the V coordinate by 100 per second so the texture scrolls along
                        // the beam.
                        float offset = shootSprites[i].lowerLeftUV.y - 100f * Time.deltaTime;
                        shootSprites[i].lowerLeftUV = new Vector2(ShootSpriteCoords.x, offset);
                        shootSprites[i].uvDimensions = new Vector2(ShootSpriteCoords.width, 1f);
                        shootSprites[i].SetSizeXZ(Random.Range(ShootSpriteWidth.Min, ShootSpriteWidth.Max), distance);
                    }
                }
                else
                {
                    ToParcticle(_isAngleTarget);

                    MasterAudio.StopAllSoundsOfTransform(transform);
                    soundResult = null;
                }
            }
            yield return null;
        }
    }
    #region BioHandlers
    /// <summary>
    /// Moves the splash radius onto the current target at its local origin, so the splash follows
    /// the creep being shot.
    /// </summary>
    void BioShot()
    {
        if (ActiveTarget[0] == null)
            return;

        if (BioRadius == null)
            CreateRadius();

        // Reparents only when the target has changed, not every frame.
        if (BioRadius.transform.parent != ActiveTarget[0].transform)
        {
            BioRadius.transform.parent = ActiveTarget[0].transform;
            BioRadius.transform.localPosition = Vector3.zero;
        }
    }
    void OnBioEnter(System.Object obj)
    {
        // Ignores anything that is not a GameObject.
        if(obj == null || (obj as GameObject) == null)
            return ;

        if ((obj as GameObject).GetComponent<CreepBase>() != null)
        {
            CreepBase cb = (obj as GameObject).GetComponent<CreepBase>();
            BioTargets.Add(cb);
            // Subscribes to the creep's death so it leaves BioTargets even if it dies inside the
            // radius.
            cb.OnDie += new CallbackObject(_OnCreepDie);
        }
    }

    void OnBioExit(System.Object obj)
    {
        if (obj == null || (obj as GameObject) == null)
            return;

        if ((obj as GameObject).GetComponent<CreepBase>() != null)
        {
            CreepBase cb = (obj as GameObject).GetComponent<CreepBase>();
            BioTargets.Remove(cb);
            // A new delegate for the same instance and method equals the one added, so this
            // removes the subscription.
            cb.OnDie -= new CallbackObject(_OnCreepDie);
        }
    }
    void _OnCreepDie(System.Object obj)
    {
        BioTargets.Remove((obj as CreepBase));
        // When the shot creep dies, the radius goes back under the gun rather than staying on the
        // dead creep.
        if (ActiveTarget[0] == (obj as CreepBase))
        {
            BioRadius.transform.parent = transform;
            BioRadius.transform.localPosition = Vector3.zero;
        }
    }
    #endregion

    IEnumerator BioRoutine()
    {
        while (true)
        {
            // Each frame, every splash creep without a BafEffect gets a new one, so a creep holds
            // a single effect at a time.
            if (BioTargets.Count > 0)
            {
                for (int i = 0; i < BioTargets.Count; i++)
                {
                    if (BioTargets[i] != null && (BioTargets[i].gameObject.GetComponent<BafEffect>() == null))
                    {
                        BafEffect baf_eff = BioTargets[i].gameObject.AddComponent<BafEffect>();
                        baf_eff.CreateBafEffect(Bio);
                    }
                }
            }
            // Example: with rate 0.5 at 60 fps, about 30 frames add time and the next frame hits,
            // so a hit lands roughly every 31 frames.
            if (_timeshot < rate)
            {
                _timeshot += Time.deltaTime;
            }
            else
            {
                if (ActiveTarget[0] != null)
                {
                    // The main target and each splash creep are hit with the same attack value.
                    ActiveTarget[0].Hit(attack);
                    if (BioTargets.Count > 0)
                    {
                        for (int i = 0; i < BioTargets.Count; i++)
                        {
                            BioTargets[i].Hit(attack);
                        }
                    }
                }
                _timeshot = 0f;
            }
            yield return null;
        }
    }
    void RotateToTarget2(bool IsAttack)
    {
        if (ActiveTarget[0] == null)
            return;

        // While firing, the turn speed is 4 above the attack default.
        if (IsAttack)
            RotationSpeed = DefaultRotationSpeedAttack + 4.0f;
        else
            RotationSpeed = DefaultRotationSpeedIdle;

        // q aims at the target point, while the muzzle turns toward the creep's root position.
        // Only q is used for the aim test.
        Quaternion q = Quaternion.LookRotation(ActiveTarget[0].creepMotion.targetPoint.position - muzzleTransform.position);
        muzzleTransform.rotation
            = Quaternion.Slerp(muzzleTransform.rotation, Quaternion.LookRotation(
                ActiveTarget[0].transform.position - muzzleTransform.position), Time.deltaTime * RotationSpeed);

        // The ring tracks the target point at the same speed.
        childRing.rotation = Quaternion.Slerp(childRing.rotation, Quaternion.LookRotation(
            ActiveTarget[0].creepMotion.targetPoint.position - childRing.position), Time.deltaTime * RotationSpeed);
        // Only the yaw is compared, across the 0/360 wrap.
        _isAngleTarget = Mathf.Abs(Mathf.DeltaAngle(q.eulerAngles.y, muzzleTransform.eulerAngles.y)) < ShootTargetAngle;
    }
    IEnumerator RotateChildRingToZero()
    {
        // Each frame closes part of the remaining angle. Unity's quaternion equality is
        // approximate, so the loop ends once the ring is close enough.
        while (childRing.rotation != Quaternion.identity)
        {
            childRing.rotation = Quaternion.Slerp(childRing.rotation, Quaternion.identity, Time.deltaTime * 5f);
            if (childRing.rotation == Quaternion.identity)
                break;
            yield return null;
        }
    }
    void ToParcticle(bool stat)
    {
        // Particles must already have been filled by OnBeginAction.
        foreach (ParticleEmitter part in Particles)
            part.emit = stat;
    }
    void CreateRadius()
    {
        BioRadius          = new GameObject();
        BioRadius.name     = "Splash Radius Biogun";
        BioRadius.transform.parent = transform;

        RadiusCollider rc = BioRadius.AddComponent<RadiusCollider>();
        rc.radius = RangeSplash;
        rc.transform.localPosition = Vector3.zero;
        // The collider child reports creeps entering and leaving to OnBioEnter and OnBioExit.
        rc.OnEnterCallback += new CallbackObject(OnBioEnter);
        rc.OnExitCallback += new CallbackObject(OnBioExit);

    }

    void OnDrawGizmos()
    {
        // Draws the aim line to the target in the scene view during play.
        if (!Application.isPlaying) return;

        if (ActiveTarget[0] == null)
            return;

        Gizmos.color = Color.red;
        Gizmos.DrawLine(muzzleTransform.position, ActiveTarget[0].creepMotion.targetPoint.position);

    }
}
