/*
 * Drives a camera rig from touch input that is polled each frame through TouchControl. One finger
 * pans the rig's pivot across a ground plane, and two fingers turn it about Y and pinch its child
 * camera between a top and a bottom local position. Awake caches the child camera, the two height
 * endpoints and the ground plane, and Update calls TouchControl.get.UpdateTouches before reading
 * any touch. Panning and inertia both write _dragTarget, which is clamped to limitArea and applied
 * to the transform at the end of every Update.
 */
using UnityEngine;

/// <summary>
/// Camera control.
/// </summary>
public class CameraControlOld : MonoBehaviour 
{	
	// public delegates
	public delegate void RaycastHitDelegate(RaycastHit hit);

    public RaycastHitDelegate OnRaycastHitCallback = null;
	
	// private variables
	private Transform _cameraTransform;
	private Transform _heightTarget;
	private Camera _camera;
	private float _cameraOrthoSize;
	
	// private variables
    private Plane _groundPlane;
    private Vector3 _cachedRaycastHit;
    private Vector3 _cachedTouchHit;
    private bool _dragEnabled;
    private bool _dragLockEnabled;
	private Vector3 _topPosition;
	private Vector3 _botPosition;
	private Vector3 _targetHeight;
	private Vector3 _dragTarget;
	private float _heightDistance;
	private float _rotationY;
	private float _rotationLerpY;
	private bool _isRotateState;
	private bool _isHeightState;
	private bool _lockedDragByUI;
    private int _lastTouchId = -1;
    private Vector3 _cameraInertion = Vector3.zero;
	
	// public variables
	public float rotateLimit = 90.0f;
	public float rotateSpeed = 5.0f;
    public float rotateReturnSpeed = 5.0f;
	public float rotateLerpSpeed = 5.0f;
	public float rotateMinSensitivity = 0.05f;
	public float heightPinchSpeed = 0.02f;
	public float heightLerpSpeed = 5.0f;
	public float heightMinSensitivity = 0.05f;
    public float lockDragPoint = 5f;
	public float minDragPoint = 20f;	
	public float dragSlerpSpeed = 10f;
    public float inertionSensitivity = 0.25f;
    public float inertionDamping = 0.98f;	
    public float min2FingerDistance=20f;
	public float minOrthoSize = 10f;	
    public Rect limitArea = new Rect(-20,-20,40,40);	
		
	public Camera getCamera {
		get { return _camera; }
	}
    public bool dragEnabled
    {
        get{ return _dragEnabled; }
    }
		
	void Awake()
	{
		// Both children must exist under these names, because the lines below dereference them
		// without a check.
		_cameraTransform = transform.FindChild("_Camera");
		_heightTarget = transform.FindChild("_HeightTarget");
		
		_camera = _cameraTransform.gameObject.GetComponent<Camera>();
		_cameraOrthoSize = _camera.orthographicSize;
		
		// The top endpoint is the camera's starting local position and the bottom is
		// _HeightTarget's, so they must differ: Update divides by _heightDistance.
		_targetHeight = _topPosition = _cameraTransform.localPosition;
		_botPosition = _heightTarget.localPosition;			
		
		_dragTarget = transform.position;
		_heightDistance = Vector3.Distance(_topPosition, _botPosition);			

        // ground plane for raycast hit point tracking.	
        _groundPlane = new Plane(Vector3.up, Vector3.zero);
	}
	
	void Start()
	{
	}
	
	void Update()
	{ 	
        TouchControl.get.UpdateTouches();
                
        // Panning runs only while neither two-finger state is latched; otherwise the else branch
        // clears the touch id and the UI lock.
        if (TouchControl.get.touchCount == 1 && !_isHeightState && !_isRotateState)
        {
			var firstTouch = TouchControl.get.firstTouch;            

	        TouchControl.Phase phase = firstTouch.Value.phase;

			// A _lastTouchId of -1 means the previous touch was released, so leftover inertia is
			// cancelled when a new press begins.
			if (_lastTouchId == -1) _cameraInertion = Vector3.zero;
			
			// reset delta position when started new touch						
            if (!_lockedDragByUI && _lastTouchId != TouchControl.get.firstTouch.Key)
			{				
				// For a new touch id, the screen point and its ground hit are cached, and both
				// drag flags are reset so that the thresholds below are measured from this press.
				_lastTouchId = TouchControl.get.firstTouch.Key;				

				_cachedTouchHit = TouchControl.get.touches[_lastTouchId].position;
                _dragEnabled = _dragLockEnabled = false;

                // start raycasting between rayPlane.
                Ray raycast = _camera.ScreenPointToRay(_cachedTouchHit);                
                float raycastDistance = 0;
                _groundPlane.Raycast(raycast, out raycastDistance);					
                _cachedRaycastHit = raycast.GetPoint(raycastDistance);                

                // RayCast callback handling
                RaycastHit hit;
                // This physics ray hits colliders, unlike the ground plane, and its result goes
                // only to OnRaycastHitCallback.
                if (Physics.Raycast(raycast.origin, raycast.direction, out hit, Mathf.Infinity))
                {
                    if (OnRaycastHitCallback != null)
                        OnRaycastHitCallback(hit);
                }

                Debug.Log("Camera press button  " + _cachedRaycastHit + " dragTarget " + _dragTarget);
			}
			
			// while first touch in Moving state
            if (_lastTouchId != -1 && phase == TouchControl.Phase.Moved)
            {
                Vector2 touchPos = TouchControl.get.touches[_lastTouchId].position;

                // Set dragging while holding it.
                if (!_dragEnabled)
                {
                    // _dragEnabled needs more than minDragPoint pixels of travel on either axis
                    // and is only read through dragEnabled; the pan itself is gated by
                    // lockDragPoint below.
                    if (Mathf.Abs(touchPos.x - _cachedTouchHit.x) > minDragPoint ||
                        Mathf.Abs(touchPos.y - _cachedTouchHit.y) > minDragPoint)
                    {
                        _dragEnabled = true;
                    }
                }

                var raycast = _camera.ScreenPointToRay(touchPos);
                float raycastDistance = 0;

                // start raycasting between rayPlane.
                _groundPlane.Raycast(raycast, out raycastDistance);
                var hit = raycast.GetPoint(raycastDistance);

                if (!_dragLockEnabled)
                {
                    // With the defaults, a 6-pixel move starts panning, while dragEnabled stays
                    // false until the move exceeds 20 pixels.
                    if (Mathf.Abs(touchPos.x - _cachedTouchHit.x) > lockDragPoint ||
                        Mathf.Abs(touchPos.y - _cachedTouchHit.y) > lockDragPoint)
                    {
                        _dragLockEnabled = true;
                    }
                }

                if(_dragLockEnabled)
                {
                    // The offset is the start ground point minus the current one. If the finger's
                    // ground point sits 2 units along +x, vec is (-2,0,0); once the pivot shifts
                    // by that, the same screen point hits the start point again and vec drops to
                    // zero.
                    var vec = _cachedRaycastHit - hit;
                    Debug.Log("v  " + vec);				    
                    _dragTarget += vec;

                    // The latest pan step, scaled by inertionSensitivity, is kept so the rig can
                    // coast after release.
                    _cameraInertion = vec * inertionSensitivity;
                }
			}
            
		}
        else 
        {
		    _lockedDragByUI = false;
		    _lastTouchId = -1;
        }
	    	
		// double fingers, rotate and height tracing
		if (TouchControl.get.touchCount == 2)
        {
		    // A two-finger gesture starts only if the fingers are at least min2FingerDistance
		    // apart. After a state latches, this check no longer gates that state.
		    bool enabled2FingerDistance = Vector3.Distance(
		    TouchControl.get.firstTouch.Value.position,
		    TouchControl.get.secondTouch.Value.position) 
		    >= min2FingerDistance;
			
			// rotate camera
			if (_isRotateState ||
                enabled2FingerDistance && Mathf.Abs(TouchControl.get.turnAngleDelta) >= rotateMinSensitivity)
			{
		    	// _rotationY accumulates the clamped target, and the transform eases toward it
		    	// from its current angle each frame.
		    	_rotationY = Mathf.Clamp(_rotationY + TouchControl.get.turnAngleDelta * rotateSpeed, -rotateLimit, rotateLimit);
                _rotationLerpY = Mathf.LerpAngle(transform.eulerAngles.y, _rotationY, rotateLerpSpeed * Time.deltaTime);                 
                
                // keep the angle at or below 180 degrees
                while(_rotationLerpY > 180f) { 
                    _rotationLerpY -= 360f;
                }

                transform.eulerAngles = new Vector3(transform.eulerAngles.x, _rotationLerpY, transform.eulerAngles.z);
                _isRotateState = true;
			}
			
			// camera height			
			if (_isHeightState ||
                enabled2FingerDistance && Mathf.Abs(TouchControl.get.pinchDistanceDelta) >= heightMinSensitivity)
			{

                // changes camera height.
                if (TouchControl.get.pinchDistanceDelta < 0)
                {
                    // A negative pinch delta raises the target toward the top endpoint and a
                    // positive one lowers it toward the bottom. MoveTowards stops exactly at the
                    // endpoint.
                    _targetHeight = Vector3.MoveTowards(_targetHeight, _topPosition, TouchControl.get.pinchDistanceDelta * -heightPinchSpeed);
                }
                else if (TouchControl.get.pinchDistanceDelta > 0)
                {
                    _targetHeight = Vector3.MoveTowards(_targetHeight, _botPosition, TouchControl.get.pinchDistanceDelta * heightPinchSpeed);
                }                				
                _isHeightState = true;
			}
		}
        // reset rotate and height states			
		else 
        if (TouchControl.get.touchCount == 0)
        {
		    // The latches clear only when every finger lifts, so a single remaining finger cannot
		    // pan until then.
		    _isRotateState = _isHeightState = false;
		}
				
		// Inertia is added only when exactly one finger is not down.
		if(TouchControl.get.touchCount != 1)
        {					
			_dragTarget += _cameraInertion;
		} 
			
		UpdateCameraLimits();
				
		transform.position = _dragTarget;
        // At 60 fps with the default damping, the lerp factor is about 0.0163, so roughly 98.4% of
        // the inertia survives each frame.
        _cameraInertion = Vector3.Lerp(_cameraInertion, Vector3.zero, inertionDamping * Time.deltaTime);		
		_cameraTransform.localPosition = Vector3.Lerp(_cameraTransform.localPosition, _targetHeight, heightLerpSpeed * Time.deltaTime);                                 					    
        // p is 1 at the bottom endpoint and 0 at the top, so orthographicSize runs from
        // minOrthoSize up to its starting value; halfway gives the midpoint.
        float p = 1 - (Vector3.Distance(_cameraTransform.localPosition, _botPosition) / _heightDistance);        
		_camera.orthographicSize = _cameraOrthoSize - (_cameraOrthoSize - minOrthoSize) * p;
		_cameraTransform.LookAt(transform);		
    }
	
	/// <summary>
	/// Clamps x to the rect's x range and z to its y range, leaving height untouched.
	/// </summary>
	private void UpdateCameraLimits()
	{
		Vector3 curPos = _dragTarget;
		
        if (curPos.x < limitArea.xMin) { // left
		    curPos.x = limitArea.xMin;
		} else
        if (curPos.x > limitArea.xMax) { // right
		    curPos.x = limitArea.xMax;
		}

        if (curPos.z < limitArea.yMin) { // bot
			curPos.z = limitArea.yMin;
		} else
        if (curPos.z > limitArea.yMax) { // top
			curPos.z = limitArea.yMax;
		}
			
		_dragTarget = curPos;
	}
}
