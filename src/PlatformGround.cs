/*
 * Moves a ground build platform through its visual states by switching which of four child objects
 * is active: unfixed, an opening animation, opened without a tower, and opened with a tower.
 * SetupTower plays the opening animation on the first build and then waits for the gun's open
 * animation. Upgrade and sell wait for the gun to close. Selling also plays the opening animation
 * backwards, destroys the gun and leaves the platform empty again. Clicks open or hide the upgrade
 * panel depending on whether the gun is ready.
 */
using System;
using System.Collections;
using UnityEngine;

public class PlatformGround : PlatformBase
{
    private const float PICK_TIME = 0.25f;

    // init state
    private Transform _unfixedTransform;
    // opening state
    private Transform _openFixedTransform;
    // tower
    private Transform _openTowerTransform;

    // animation
    private Transform _animationTransform;
    private Animation _animationObject;
    public string openingAnimationName = "opening";

    private void Awake()
    {
        // Registers the click handler. The four children must exist under these names, since each
        // is used without a null check.
        WorldEventListener.Get(this.gameObject).onWorldClick += OnPlatformClick;

        _unfixedTransform = transform.FindChild("_UnfixedTransform");
        _openFixedTransform = transform.FindChild("_OpenFixedTransform");
        _openTowerTransform = transform.FindChild("_OpenTowerTransform");
        _animationTransform = transform.FindChild("_AnimationTransform");

        _animationObject = _animationTransform.GetComponent<Animation>();

        // Only the unfixed state is visible before any gun is placed.
        _unfixedTransform.gameObject.SetActive(true);
        _openFixedTransform.gameObject.SetActive(false);
        _openTowerTransform.gameObject.SetActive(false);
        _animationTransform.gameObject.SetActive(false);
    }

    public void OnPlatformClick(GameObject go)
    {
        // Shows the upgrade panel for a ready gun; clicking an empty or unready platform hides the
        // panel instead.
        if (Gun != null && _gun.isReady)
        {
            GUIManager.Get().UpgradePanel.Show(this);
        }
        else
        {
            GUIManager.Get().UpgradePanel.Hide(true);
        }
    }

    public override void SetupTower(GunBase gun)
    {
        base.SetupTower(gun);
        // The gun is stored before the routine starts, so isEmpty is already false while it runs.
        StartCoroutine(SetupTowerRoutine());
    }

    private IEnumerator SetupTowerRoutine()
    {
        // Animation
        if (_unfixedTransform.gameObject.activeSelf)
        {
            _unfixedTransform.gameObject.SetActive(false);
            _animationTransform.gameObject.SetActive(true);

            // Rewound and set to play forward, since the sell routine leaves it at speed -1.
            _animationObject[openingAnimationName].speed = 1.0f;
            _animationObject[openingAnimationName].time = 0.0f;
            _animationObject.Play(openingAnimationName);

            while (_animationObject.isPlaying)
            {
                yield return new WaitForEndOfFrame();
            }
            _animationObject.gameObject.SetActive(false);
            _openFixedTransform.gameObject.SetActive(true);
        }

        // Small create tower
        {
            _gun.Open();

            // Polled once per frame until the gun's own animation ends.
            while (_gun.animatedIsPlaying)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        // to final
        {
            _openFixedTransform.gameObject.SetActive(false);
            _openTowerTransform.gameObject.SetActive(true);
        }
    }

    private void OnRaycastHit(RaycastHit hit)
    {
        if (hit.collider.gameObject == this.gameObject && _gun != null && _gun.isReady)
        {
            // Restarting by name resets the pick timer on repeated hits.
            StopCoroutine("OnRaycastHitRoutine");
            StartCoroutine("OnRaycastHitRoutine");
        }
    }

    private IEnumerator OnRaycastHitRoutine()
    {
        bool pickFailed = false;
        float t = 0.0f;

        // Waits PICK_TIME seconds, 0.25, by adding up frame time.
        while (t < PICK_TIME && !pickFailed)
        {
            t += Time.deltaTime;
            yield return null;
        }
    }

    public void OnTowerUpgradeClicked(System.Object sender)
    {
        StartCoroutine(OnTowerUpgradeRoutine());
    }

    public void OnTowerSellClicked(System.Object sender)
    {
        StartCoroutine(OnTowerSellRoutine());
    }

    private IEnumerator OnTowerUpgradeRoutine()
    {
        _gun.Upgrade();
        // Waits for the gun to finish closing, then shows the opened-without-tower state while the
        // gun's animation plays.
        while (!_gun.CompleteClose)
        {
            yield return null;
        }

        _openFixedTransform.gameObject.SetActive(true);
        _openTowerTransform.gameObject.SetActive(false);

        while (_gun.animatedIsPlaying)
        {
            yield return new WaitForEndOfFrame();
        }
        _openFixedTransform.gameObject.SetActive(false);
        _openTowerTransform.gameObject.SetActive(true);
    }

    private IEnumerator OnTowerSellRoutine()
    {
        _gun.Close(false);
        while (!_gun.CompleteClose)
        {
            yield return null;
        }

        _openFixedTransform.gameObject.SetActive(true);
        _openTowerTransform.gameObject.SetActive(false);

        while (_gun.animatedIsPlaying)
        {
            yield return new WaitForEndOfFrame();
        }

        _openFixedTransform.gameObject.SetActive(false);
        _animationTransform.gameObject.SetActive(true);
        // Plays the opening animation backwards by starting at its end with speed -1.
        _animationObject[openingAnimationName].speed = -1.0f;
        _animationObject[openingAnimationName].time = _animationObject[openingAnimationName].length;
        _animationObject.Play(openingAnimationName);

        while (_animationObject.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }
        _animationTransform.gameObject.SetActive(false);
        _unfixedTransform.gameObject.SetActive(true);

        // Clearing _gun after the destroy makes isEmpty true, so GunDragControl can collect this
        // platform again.
        GameObject.Destroy(_gun.gameObject);
        _gun = null;
    }
}
