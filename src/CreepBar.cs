/*
 * Shows one marker per creep wave on a bar, each moving right at its creep's moveSpeed times 2.2.
 * A marker starts left of StartInLevelPoint by its speed times the running total of wave times, so
 * later waves start further back. Markers fill in as they pass StartPoint, drain away past
 * FinishPoint, then deactivate. Awake publishes the instance and resets the shared spawn time
 * before Start builds the markers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Random = UnityEngine.Random;

public class CreepBar : MonoBehaviour
{
    static CreepBar instance = null;
    public static CreepBar Get()
    {
        return instance;
    }

    [HideInInspector]
    public UIRoot UIRoot;
    public float StartPoint;
    public float StartInLevelPoint;
    public float FinishPoint;

    [Serializable]
    public class CreepMarker
    {
        private CreepBar creepBar;
        private UISprite icon;
        private Transform mTrans;
        private float speed;
        /// <summary>
        /// Running sum of wave times shared by all markers. Static fields outlive scene loads, so
        /// Awake sets it back to zero.
        /// </summary>
        public static float spawnTime = 0;
        public CreepMarker(LevelCreepWaveInfo waveInfo)
        {
            spawnTime += waveInfo.Time;
            this.creepBar = CreepBar.Get();

            speed = waveInfo.Creep.moveSpeed * 2.2f;
            icon = Instantiate(waveInfo.Creep.CreepMarkerPrefab) as UISprite;
            mTrans = icon.transform;
            mTrans.parent = creepBar.transform;
            mTrans.localScale = Vector3.one;

            // With speed 22 and an accumulated spawnTime of 5, the marker starts 110 units left of
            // StartInLevelPoint. A marker starting left of StartPoint begins fully hidden.
            mTrans.localPosition = new Vector3(creepBar.StartInLevelPoint - speed * spawnTime, 0, 0);

            if (mTrans.localPosition.x < creepBar.StartPoint)
                icon.fillAmount = 0;
        }

        public void Move(float deltaTime)
        {
            if (!icon.gameObject.activeSelf) return;
            mTrans.localPosition += new Vector3(speed * deltaTime, 0, 0);
            CheckAppearingToRadar();
            CheckDisapearingFromRadar();   
        }

        private void CheckAppearingToRadar()
        {
            if (mTrans.localPosition.x > creepBar.StartPoint && mTrans.localPosition.x <= creepBar.StartPoint + icon.width)
            {
                icon.invert = true;
                // Within one icon width after StartPoint, the fill grows from 0 towards 1 in
                // inverted direction: 10 units past StartPoint with width 40 gives 0.25.
                icon.fillAmount = (mTrans.localPosition.x - creepBar.StartPoint) / icon.width;
            }
        }

        private void CheckDisapearingFromRadar()
        {
            if (mTrans.localPosition.x > creepBar.FinishPoint)
            {
                icon.invert = false;
                // Past FinishPoint the fill shrinks: 10 units past with width 40 gives 0.75. At 0
                // the marker deactivates, and Move skips it from then on.
                icon.fillAmount = 1 - (mTrans.localPosition.x - creepBar.FinishPoint) / icon.width;
                if (icon.fillAmount <= 0)
                {
                    icon.gameObject.SetActive(false);
                }

            }
        }
    }

    private List<CreepMarker> creepMarkers = new List<CreepMarker>();

    void Awake()
    {
        instance = this;
        CreepMarker.spawnTime = 0;

    }
    // Use this for initialization
    void Start()
    {
        foreach (LevelCreepWaveInfo waveInfo in MonoSingleton<LevelWaves>.get.waves)
        {
            CreepMarker marker = new CreepMarker(waveInfo);
            creepMarkers.Add(marker);
        }
    }

    void Update()
    {
        var deltaTime = Time.deltaTime;
        foreach (var creepMarker in creepMarkers)
        {
            creepMarker.Move(deltaTime);
        }

    }
}
