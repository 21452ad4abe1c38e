/*
 * Base tower lifecycle. Awake finds fixed-name children, hides them and starts a fire-rate timer.
 * Dragging places the gun on a platform. Open plays the opening animation, and OpenRoutine then
 * shows the turret, sets _isReady and raises OnBeginGunAction. Close raises OnEndGunAction, swings
 * the muzzle back and plays the same animation backward, optionally destroying the gun. Upgrade
 * closes the gun and swaps in the prefab found by nextUpgradeGUID on the same platform. Subclasses
 * hook in through the two callbacks, ShootTimerUpdated and ToParcticle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GunBase : GUIDObject
{
    public string openingAnimationName = "opening";
    public GunName GunName;
	public string nextUpgradeGUID;
    public float attack = 1f;
    public float range = 1f;
    /// <summary>
    /// Shots per second. ShootUpdaterRoutine reads it once, so later changes have no effect.
    /// </summary>
    public float rate = 1f;
    public int cost = 1;
    public bool GroundShoot;
    public bool AirShoot;
	
    public float DefaultRotationSpeedAttack  =  15f;
    public float DefaultRotationSpeedIdle = 10f;
    
    private float rotationSpeed = 3f;
    public float RotationSpeed{
        get { return rotationSpeed; }
        set { rotationSpeed = value; }
    }

    private Transform _dynamicTransform;
    private Transform _dynamicMuzzleTransform;
    private Transform _towerTransform;
    private Transform _radiusTransform;
    private Transform _buildRadiusTransform;
    private Transform _buildsTransform;
    private Transform _animatedTransform;

    private Animation _animatedObject;

    private GunDragControl _dragControl;

    private PlatformBase _platform;

    private bool _isReady;
    public Callback OnBeginGunAction;
    public Callback OnEndGunAction;

    public bool CompleteClose { get; set;}
    public GunDragControl dragControl { get { return _dragControl; } }
    public bool animatedIsPlaying { get { return _animatedObject.isPlaying; } }
    public bool isReady { get { return _isReady; } }
	public Transform muzzleTransform { get { return _dynamicMuzzleTransform; } }
	/// <summary>
	/// Set during aiming by subclasses, and by PreCloseRoutine to detect when the muzzle is back
	/// near zero yaw.
	/// </summary>
	public bool _isAngleTarget  = false;
	
    /// <summary>
    /// Static, so totals are shared by every gun instance.
    /// </summary>
    private static float graphTotalDamage = 0;
    private static int graphCountDamage = 0;
    
    protected GameObject RangeAttack;
    
    protected void Awake()
    {
        if (! Application.isPlaying)
            return;

        // FindChild returns null when a child is missing. "_Dynamic", "muzzle", "_Tower",
        // "_Radius" and "_Animated" are used without checks, so a gun needs all of them.
        // "_BuildRadius" and "_Builds" are optional here.
        _dynamicTransform = transform.FindChild("_Dynamic");
       
        _dynamicMuzzleTransform = _dynamicTransform.FindChild("muzzle");
        _towerTransform = transform.FindChild("_Tower");
        _radiusTransform = transform.FindChild("_Radius");
        _buildRadiusTransform = transform.FindChild("_BuildRadius");
        _buildsTransform = transform.FindChild("_Builds");
        _animatedTransform = transform.FindChild("_Animated");

        _animatedObject = _animatedTransform.GetComponent<Animation>();

        _animatedTransform.gameObject.SetActive(false);

        _dynamicTransform.gameObject.SetActive(false);
        _towerTransform.gameObject.SetActive(false);
        _radiusTransform.gameObject.SetActive(false);

        if (_buildRadiusTransform != null)
            _buildRadiusTransform.gameObject.SetActive(false);

        if (_buildsTransform != null)
            _buildsTransform.gameObject.SetActive(false);

        // The radius marker is scaled to range*2 on x and z; for example, range 3 gives (6, 1, 6).
        _radiusTransform.localScale = new Vector3(range * 2f, 1f, range * 2f);

        if (_buildRadiusTransform != null)
            _buildRadiusTransform.localScale = new Vector3(range * 2f, 1f, range * 2f);

        StartCoroutine(ShootUpdaterRoutine());
    }

    public void BeginDrag()
    {
        // Unlike Awake, this uses _Builds and _BuildRadius without null checks, so a draggable gun
        // must have both.
        _buildsTransform.gameObject.SetActive(true);
        _buildRadiusTransform.gameObject.SetActive(true);
        _dragControl = gameObject.AddComponent<GunDragControl>();
        _dragControl.gun = this;
    }

    public void EndDrag()
    {
        // The platform must be read before the drag control is destroyed, and GunDragControl must
        // have set it. UpgradeRoutine depends on _platform later.
        _platform = _dragControl.platform;

        Destroy(_dragControl);

        transform.position = _platform.transform.position;

        _platform.SetupTower(this);

        _radiusTransform.gameObject.SetActive(false);
        _buildsTransform.gameObject.SetActive(false);
    }

    public void Open()
    {
        // During the tutorial, opening a gun advances the step from 1, if the "Level_A01" object
        // exists.
        if (GUIManager.Get().isTutorial)
        {
            GameObject level = GameObject.Find("Level_A01");
            if (level != null)
            {
                Tutorial script = level.GetComponent<Tutorial>();
                if (script.Step == 1)
                    script.NextStep();
            }
        }

        _animatedTransform.gameObject.SetActive(true);
        
        _animatedObject.Play(openingAnimationName);
        
        StartCoroutine(OpenRoutine());
    }

    public void Close(bool needDestroy = false)
    {
        StartCoroutine(PreCloseRoutine(needDestroy));
    }

    /// <summary>
    /// OnEndGunAction runs first so the subclass stops its coroutines. Clearing _isReady then stops
    /// ShootUpdaterRoutine from firing.
    /// </summary>
    private IEnumerator PreCloseRoutine(bool needDestroy = false)
    {
        if(OnEndGunAction != null)
            OnEndGunAction();

        _isReady = false;
        CompleteClose = false;

        // The muzzle slerps toward identity at 5×deltaTime per frame. It stops once its yaw is
        // within 5 degrees of 0 or the rotation reaches identity exactly.
        while (muzzleTransform.rotation != Quaternion.identity)
        {
            muzzleTransform.rotation = Quaternion.Slerp(muzzleTransform.rotation, Quaternion.identity,Time.deltaTime * 5f);
            _isAngleTarget = Mathf.Abs(Mathf.DeltaAngle(Vector3.zero.y, muzzleTransform.eulerAngles.y)) < 5f;
            if (_isAngleTarget)
                break;
            yield return null;
        }

        CompleteClose = true;

        _animatedTransform.gameObject.SetActive(true);
        _dynamicTransform.gameObject.SetActive(false);
        _towerTransform.gameObject.SetActive(false);
        
        // A speed of -1 with time set to the clip length plays the opening clip backward from its
        // end, which serves as the closing animation.
        _animatedObject[openingAnimationName].speed = -1f;
        _animatedObject[openingAnimationName].time = _animatedObject[openingAnimationName].length;
        _animatedObject.Play(openingAnimationName);

        StartCoroutine(CloseRoutine(needDestroy));
    }

    public void Upgrade()
    {
        StartCoroutine(PreUpgrade());
    }

    private IEnumerator PreUpgrade()
    {
        // CompleteClose is set up front; PreCloseRoutine, inside UpgradeRoutine, resets it and
        // sets it again after the muzzle settles.
        CompleteClose = true;

        StartCoroutine(UpgradeRoutine());
        
        yield return null;
    }

    public IEnumerator OpenRoutine()
    {
        while (animatedIsPlaying)
            yield return new WaitForEndOfFrame();

        _animatedTransform.gameObject.SetActive(false);
        _dynamicTransform.gameObject.SetActive(true);
        _towerTransform.gameObject.SetActive(true);
        ToParcticle(false);

        _isReady = true;
        if(OnBeginGunAction != null)
        {
            OnBeginGunAction();
        }
    }

    public IEnumerator CloseRoutine(bool needDestroy)
    {
        while (animatedIsPlaying)
            yield return new WaitForEndOfFrame();

        _animatedTransform.gameObject.SetActive(false);

        if (needDestroy)
            Destroy(gameObject);
    }

    public IEnumerator UpgradeRoutine()
    {
        // When nextUpgradeGUID finds no gun, the routine ends and this gun stays open and
        // unchanged.
        GunBase upgrade = GunCollector.get.GetGunByGUID(nextUpgradeGUID);
        if(upgrade != null)
        {

            // Waiting on PreCloseRoutine covers the muzzle swing and starts the reverse animation;
            // the loop below waits for that animation before the replacement is created.
            yield return StartCoroutine(PreCloseRoutine());
            
            while (animatedIsPlaying)
                yield return new WaitForEndOfFrame();
            
            GunBase gun = Instantiate(upgrade) as GunBase;
            gun.transform.position = _platform.transform.position;
            // The new gun never goes through EndDrag, so it receives _platform here for its own
            // later upgrades.
            gun._platform = _platform;
            _platform.SetupTower(gun);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// true shows the attack radius and hides the build radius; false does the reverse.
    /// </summary>
    public void HavePlatformUnder(bool flag)
    {
        if (_buildRadiusTransform != null)
            _buildRadiusTransform.gameObject.SetActive(! flag);
        _radiusTransform.gameObject.SetActive(flag);
    }

    private IEnumerator ShootUpdaterRoutine()
    {
        // Rate 2 gives a 0.5 s interval. Starting the timer just past one interval fires on the
        // first ready frame.
        float timeRate = 1f / rate;
        float timer = timeRate + 0.001f;    // first shot

        while (true)
        {
            if (_isReady)
            {
                // The timer advances only while _isReady, so time spent closed does not pile up
                // shots.
                timer += Time.deltaTime;

                // A loop, not a single check, so a long frame fires every interval it covered. At
                // rate 10, a 0.25 s frame fires two or three times. With rate 0 the interval is
                // infinite and nothing fires.
                while (timer > timeRate)
                {
                    timer -= timeRate;

                    ShootTimerUpdated();
                }
            }

            yield return null;
        }
    }

    protected virtual void ShootTimerUpdated()
    {
    }

    public void GraphDamage(float damage)
    {
        graphTotalDamage += damage;
        graphCountDamage ++;
    }
    
    public void SetAttackRangeVisible(bool isVisible)
    {
        _radiusTransform.gameObject.SetActive(isVisible);
    }
    
    public int GetSellPrice()
    {
        // Selling refunds 70% of cost, rounded: cost 15 gives 10.5, which rounds to even, 10.
        return Mathf.RoundToInt(cost * 0.7f);
    }
	
	public int GetUpgradePrice()
	{
		GunBase up = GunCollector.get.GetGunByGUID(nextUpgradeGUID);
		if(up == null)
			return 0;
		// Returns 0 when there is no next upgrade.
		return up.cost;
	}
	
	/// <summary>
	/// Empty hook. OpenRoutine calls it with false before OnBeginGunAction.
	/// </summary>
	protected virtual void ToParcticle(bool stat)
	{
	}
}
