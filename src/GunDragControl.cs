/*
 * Places a gun being dragged over the level. A child trigger sphere follows the drag ray point and
 * collects the empty platforms it touches, and UpdateGunPosition then either snaps the gun onto
 * one of them or lets it follow the ray. The enter and exit callbacks fill and drain _platforms.
 * The last chosen platform is kept as a sticky target so the gun does not jump between close
 * platforms. Start must run before UpdateGunPosition, since the collider transform is made there.
 */
using System.Collections.Generic;
using UnityEngine;

public class GunDragControl : MonoBehaviour
{
    /// <summary>
    /// Radius given to the child trigger in Start; platforms inside this sphere are collected.
    /// </summary>
    private const float GlueRadius = 0.5f;
    /// <summary>
    /// Stickiness distance: a latched platform is kept while the point checked against it stays
    /// within 1.5 units.
    /// </summary>
    private const float GlueForceRadius = 1.5f;
    private const float GlueRayDelta = 1.5f;
    /// <summary>
    /// Lift above the platform or ray point, applied to both the gun and its trigger.
    /// </summary>
    private const float HeightOffset = 0.5f;

    public GunBase gun;

    private Transform _colliderTransform;
    private RadiusCollider _collider;

    private List<PlatformBase> _platforms = new List<PlatformBase>();
    /// <summary>
    /// Platform the gun is snapped to, also exposed as platform; it is null while the gun follows
    /// the ray.
    /// </summary>
    private PlatformBase _lastNearestPlatform = null;

    private bool _dragInitialized = false;

    public PlatformBase platform
    {
        get { return _lastNearestPlatform; }
    }

    public bool dragInitialized
    {
        get
        {
            return _dragInitialized;
        }
        set
        {
            _dragInitialized = value;
        }
    }

    private void Start()
    {
        _colliderTransform = new GameObject("GunDragControlCollider").transform;
        _colliderTransform.parent = this.transform;

        _collider = _colliderTransform.gameObject.AddComponent<RadiusCollider>();
        _collider.transform.localPosition = Vector3.zero;
        _collider.radius = GlueRadius;

        _collider.OnEnterCallback += OnOtherTriggerEnter;
        _collider.OnExitCallback += OnOtherTriggerExit;
    }

    private void OnDestroy()
    {
        if (_collider != null)
        {
            GameObject.Destroy(_collider.gameObject);
        }
    }

    public void UpdateGunPosition(Vector3 rayPoint)
    {
        // With no drag yet or nothing in range, the gun stays on the last platform while the
        // trigger is within GlueForceRadius of it; the trigger still sits at the previous call's
        // ray point here. Otherwise the platform is released and the gun follows the ray. For
        // example, a trigger 1.2 units from the platform keeps the gun there, and 1.6 units lets
        // it go.
        if (!_dragInitialized || _platforms.Count == 0)
        {
            if (_lastNearestPlatform != null && Vector3.Distance(_colliderTransform.position, _lastNearestPlatform.transform.position) < GlueForceRadius)
            {
                this.transform.position = _lastNearestPlatform.transform.position + (UnityEngine.Vector3.up * HeightOffset);
            }
            else
            {
                _lastNearestPlatform = null;
                this.transform.position = rayPoint + (UnityEngine.Vector3.up * HeightOffset);
            }
        }
        else
        {
            if (_platforms.Count == 1)
            {
                _lastNearestPlatform = _platforms[0];
                this.transform.position = _platforms[0].transform.position + (Vector3.up * HeightOffset);
            }
            else
            {
                // With several candidates, a new platform is picked only once the ray point is
                // more than GlueForceRadius from the current one, so small moves do not swap
                // platforms.
                if (_lastNearestPlatform == null || Vector3.Distance(rayPoint, _lastNearestPlatform.transform.position) > GlueForceRadius)
                {
                    _lastNearestPlatform = GetNearestPlatform();
                }
                this.transform.position = _lastNearestPlatform.transform.position + (Vector3.up * HeightOffset);
            }
        }

        if (_colliderTransform != null)
        {
            // Moved last, so the next call's distance checks and GetNearestPlatform see this
            // call's ray point.
            _colliderTransform.position = rayPoint + (Vector3.up * HeightOffset);
        }

        // Reports a platform under the gun only when dragging is initialized and a platform is
        // latched, even if the first branch kept one while not initialized.
        gun.HavePlatformUnder(_dragInitialized && _lastNearestPlatform != null);
	}

    /// <summary>
    /// Picks the collected platform closest to the trigger. On a tie the earlier entry wins, and an
    /// empty list returns null.
    /// </summary>
    private PlatformBase GetNearestPlatform()
    {
        float distance = float.MaxValue;
        PlatformBase result = null;

        foreach (PlatformBase platform in _platforms)
        {
            float newDist = Vector3.Distance(_colliderTransform.position, platform.transform.position);
            if (newDist < distance)
            {
                distance = newDist;
                result = platform;
            }
        };

        return result;
    }

    private void OnOtherTriggerEnter(System.Object obj)
    {
        if (obj == null || (obj as GameObject) == null)
            return;

        GameObject go = obj as GameObject;
        PlatformBase platform = go.GetComponent<PlatformBase>();
        // Only empty platforms are collected, but exit removes any platform, so one that is filled
        // while inside is still dropped.
        if (platform != null && platform.isEmpty)
        {
            _platforms.Add(platform);
        }
    }

    private void OnOtherTriggerExit(System.Object obj)
    {
        if (obj == null || (obj as GameObject) == null)
            return;
        
        GameObject go = obj as GameObject;
        PlatformBase platform = go.GetComponent<PlatformBase>();
        if (platform != null)
        {
            _platforms.Remove(platform);
        }
    }

}
