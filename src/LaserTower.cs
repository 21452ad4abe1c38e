/*
 * Drives a laser turret that can hold several targets at once. When the base gun action begins, a
 * coroutine draws one stretched, scrolling beam sprite per occupied target slot. It damages all of
 * those targets on a shared timer and keeps a shoot sound looping. Ending the action stops the
 * coroutine and sound, resets the rotation and releases the beam sprites, which the next begin
 * makes again.
 */
using System;
using System.Collections;
using UnityEngine;

public class LaserTower : GunTrigger
{
    #region Laser
    public GameObject   LaserEffect;

    [Serializable]
    public class SoundArray
    {
        [SoundGroup]
        public string   ShootSound;        
    } public SoundArray Sounds;

    public Rect         ShootSpriteCoords   = new Rect(0, 0, 1, 1);
    public MinMax       ShootSpriteWidth    = new MinMax(0.5f, 1.0f);
    /// <summary>
    /// One beam origin per target slot: beam i uses ShootProps[i] and shootSprites[i], so there
    /// must be at least as many entries as ActiveTarget slots.
    /// </summary>
    public Transform[]  ShootProps;
    private Sprite[]    shootSprites;

    private float _timeshot;
    private PlaySoundResult soundResult;
    private bool isAttack;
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

        // Turns rate into seconds between hits, so 4 becomes 0.25. Starting _timeshot at that
        // value makes the first hit land on the first frame.
        rate = 1f / rate;
        _timeshot = rate;


        CreateShootSprites();
    }

    void CreateShootSprites()
    {
        shootSprites = new Sprite[ShootProps.Length];
        for (int i = 0; i < ShootProps.Length; i++)
        {
            shootSprites[i] = MonoSingleton<GunSpriteManager>.get.SpriteMgr.AddSprite(ShootProps[i].gameObject, 0.0f, 0.0f, new Vector2(ShootSpriteCoords.x, ShootSpriteCoords.y), new Vector2(ShootSpriteCoords.width, ShootSpriteCoords.height), false);
            // Sprites start hidden and are shown per slot only while that slot has a target.
            shootSprites[i].hidden = true;
        }
    }

    void OnBeginAction()
    {
        if (shootSprites == null)
            CreateShootSprites();
        // Started by name so OnEndAction can stop it with StopCoroutine using the same name.
        StartCoroutine("OnUpdateAction");
    }

    void OnEndAction()
    {
        transform.rotation = Quaternion.identity;
        StopCoroutine("OnUpdateAction");
        soundResult = null;
        MasterAudio.StopAllSoundsOfTransform(transform);

        // Sprites are released here and the array is nulled; OnBeginAction makes them again.
        for (int i = 0; i < ShootProps.Length; i++)
        {
            MonoSingleton<GunSpriteManager>.get.SpriteMgr.RemoveSprite(shootSprites[i]);
            shootSprites[i] = null;
        }
        shootSprites = null;
    }

    IEnumerator OnUpdateAction()
    {
        while(true)
        {
            isAttack = false;
            for (int i = 0; i < ActiveTarget.Length; i++)
            {
                shootSprites[i].hidden = ActiveTarget[i] == null;

                if (ActiveTarget[i] != null)
                {                    
                    LaserShot(ActiveTarget[i]);

                    // The prop is turned toward the target and the sprite is offset half the
                    // distance forward, so a sprite of length distance spans from prop to target.
                    float distance = Vector3.Distance(ShootProps[i].position, ActiveTarget[i].creepMotion.targetPoint.position);
                    ShootProps[i].transform.LookAt(ActiveTarget[i].creepMotion.targetPoint);

                    shootSprites[i].offset = Vector3.forward * distance / 2;
                    // Scrolls the texture 100 UV units per second down the beam, about 1.67 per
                    // frame at 60 fps.
                    float offsetY = shootSprites[i].lowerLeftUV.y - 100.0f * Time.deltaTime;
                    shootSprites[i].lowerLeftUV = new Vector2(ShootSpriteCoords.x, offsetY);
                    shootSprites[i].uvDimensions = new Vector2(ShootSpriteCoords.width, 1.0f);

                    // Width is rolled again each frame between the MinMax bounds, which makes the
                    // beam flicker.
                    shootSprites[i].SetSizeXZ(UnityEngine.Random.Range(ShootSpriteWidth.Min, ShootSpriteWidth.Max), distance);
                                
                    isAttack = true;
                }
            }

            // The hit frame adds no deltaTime, and the timer restarts from 0. Hits therefore come
            // every rate seconds, and each one strikes every occupied slot.
            if (_timeshot < rate)
                _timeshot += Time.deltaTime;
            else
            {
                for (int i = 0; i < ActiveTarget.Length; i++)
                {
                    if (ActiveTarget[i] != null)
                    {
                        ActiveTarget[i].Hit(attack);
                    }
                }
                _timeshot = 0;
            }

            if (isAttack)
            {
                if (!string.IsNullOrEmpty(Sounds.ShootSound))
                {
                    // Starts the sound again only after the previous play has finished, so it
                    // loops without overlapping.
                    if (soundResult == null || !soundResult.ActingVariation.VarAudio.isPlaying)
                    {
                        soundResult = MasterAudio.PlaySound3DAtTransform(Sounds.ShootSound, transform);
                    }
                }
            }
            else
            {
				MasterAudio.StopAllSoundsOfTransform(transform);
                soundResult = null;
            }

            yield return null;
        }
    }

    void LaserShot(CreepBase creep)
    {
        // Looks up the effect by its name, so each creep gets a single LaserHit child no matter
        // how many frames it is hit.
        if (creep.transform.Find("LaserHit") == null)
        {
            var laserHit = Instantiate(LaserEffect, creep.creepMotion.targetPoint.position, creep.transform.rotation);
            laserHit.name = "LaserHit";
            (laserHit as GameObject).transform.parent = creep.transform;
        }
    }

    void OnDrawGizmos()
    {
        if (!Application.isPlaying)
        {
            return;
        }

        for (int i = 0; i < MAX_TARGETS; i++)
        {
            Gizmos.color = Color.red;
            if (ActiveTarget[i] != null)
            {
                Gizmos.DrawLine(muzzleTransform.position, ActiveTarget[i].creepMotion.targetPoint.position);
            }
        }
    }
}
