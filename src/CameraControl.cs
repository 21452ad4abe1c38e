using UnityEngine;
using System.Collections;

/// <summary>
/// Camera control.
/// 
/// Single touch drag moves the camera pivot
/// -> 1.   On start drag, ray cast the touch point onto the ground plane.
/// -> 2.   While dragging, move the pivot by the offset between the start ground point and the current one, kept inside limitArea.
/// -> 3.   On end drag, keep moving the pivot with a damped inertion.
///
/// Use two finger gesture to rotate and pinch Camera
/// -> rotation : delta angle between 2 fingers updates the horizontal Y axis in degree, within rotateLimit.
/// -> pinch : moves the camera height between its top and bottom positions.
/// </summary>
public class CameraControl : MonoSingleton<CameraControl>
{
    /// <summary>
    /// Pinch height runs between CameraTransform's local position at Awake (top) and this
    /// transform's local position (bottom).
    /// </summary>
    public Transform BottomCameraPosition;
    public Transform CameraTransform;
    private Camera _camera;
    public Camera GetCamera
    {
        get
        {
            // Fetched on demand because OnDrawGizmos can run in the editor before Awake has set
            // _camera.
            if(_camera == null)
            {
                _camera = CameraTransform.GetComponent<Camera>();
            }
            return _camera;
        }  
    }

    // rotation properties
    public float rotateLimit = 90f;
    public float rotateSpeed = 3f;
    public float rotateLerpSpeed = 5f;

    // pinch height
    public float heightPinchSpeed = 0.75f;
    public float heightLerpSpeed = 5f;
    /// <summary>
    /// MoveTowards never passes its end point, so the height target always stays on the segment
    /// from the top to the bottom position.
    /// </summary>
    private Vector3 maxHeightPosition, minHeightPosition, targetHeightPosition;

    // Camera dragging events
    private Vector3 targetDragPosition;
    /// <summary>
    /// Fraction of the last drag step kept as gliding speed on release; 0.5 halves it.
    /// </summary>
    public float dragInertionSensitivity = 0.5f;
    /// <summary>
    /// Per-second rate fed to Lerp; 10 at 60 fps removes about a sixth of the inertia each frame.
    /// </summary>
    public float dragInertionDamping = 10f;
    /// <summary>
    /// Rect x maps to world X and Rect y to world Z; (-10, -10, 22, 22) allows X and Z from -10 to
    /// 12.
    /// </summary>
    public Rect limitArea = new Rect(-10, -10, 22, 22);
    private Vector3 dragInertion = Vector3.zero;
    private Vector2 touchPosition = Vector2.zero;
    private Vector3 groundStartDragPosition = Vector3.zero;
    private Plane _groundPlane;

    /// <summary>
    /// Both are absolute yaw angles in degrees, and the target is clamped to plus or minus
    /// rotateLimit.
    /// </summary>
    private float targetRotationY, currentRotationY;

    void Awake()
    {
        // All gestures arrive as events from WorldEventListener; this class never reads touches
        // itself.
        WorldEventListener.Get(this.gameObject).onWorldStartDrag += OnCameraStartDrag;
        WorldEventListener.Get(this.gameObject).onWorldEndDrag += OnCameraEndDrag;
        WorldEventListener.Get(this.gameObject).onWorldDrag += OnCameraDrag;
        WorldEventListener.Get(this.gameObject).onWorldRotate += OnCameraRotateHorizontal;
        WorldEventListener.Get(this.gameObject).onWorldPinch += OnCameraChangeHeight;

        _camera = CameraTransform.GetComponent<Camera>();

        // initial height position property
        maxHeightPosition = CameraTransform.localPosition;
        minHeightPosition = BottomCameraPosition.localPosition;

        // camera rotate and drag init
        targetDragPosition = this.transform.position;
        // Rotation and height start as already reached, so LateUpdate does nothing until a gesture
        // changes a target.
        this.targetRotationY = this.currentRotationY = Mathf.DeltaAngle(0f, this.transform.eulerAngles.y);
        targetHeightPosition = CameraTransform.localPosition;
        
        // Horizontal ground at world height 0; every drag and gizmo ray is projected onto it.
        _groundPlane = new Plane(Vector3.up, Vector3.zero);
    }
   
    /// <summary>
    /// ray cast at plane.
    /// </summary>
    /// <param name="screenPoint">Screen point</param>
    /// <returns>ray cast position at plane</returns>
    public Vector3 GetGroundPointAtScreenPoint(Vector3 screenPoint)
    {
        float distance = 0;
        Ray ray = _camera.ScreenPointToRay(screenPoint);
        // The hit result is not checked; the point is taken at whatever distance Raycast reports.
        _groundPlane.Raycast(ray, out distance);

        return ray.GetPoint(distance);
    }

    /// <summary>
    /// Updates the camera pivot position between deltaPos.
    /// </summary>
    /// <param name="deltaPos">New delta position</param>
    private void updateCameraPivotPosition(Vector3 deltaPos)
    {
        // Constantly update targetPos and passes it around,-  
        // to suport inertial and damping effects.
        targetDragPosition += deltaPos;

        // Apply changes to transform.
        UpdateCameraLimits();
        // The limits are applied to the target before it reaches the transform, so the pivot never
        // leaves limitArea.
        this.transform.position = targetDragPosition;
    }

    /// <summary>
    /// Raises the camera start drag event.
    /// </summary>
    public void OnCameraStartDrag(GameObject go, Vector2 touchPos)
    {
        // Started by name, so it must also be stopped by name; a new touch cancels any glide still
        // running.
        StopCoroutine("cameraDragInertion");
        dragInertion = Vector3.zero;

        touchPosition = touchPos;
        // The ground point under the finger at press time is the fixed anchor for the whole drag.
        groundStartDragPosition = GetGroundPointAtScreenPoint(touchPosition);
        targetDragPosition = this.transform.position;
    }

    /// <summary>
    /// Raises the camera drag event.
    /// </summary>
    public void OnCameraDrag(GameObject go, Vector2 delta)
    {
        touchPosition += delta;
        // The pivot moved on earlier drag calls, so the same screen point now hits different
        // ground; the offset keeps pulling the anchor back under the finger. If the current point
        // is 1 unit east of the anchor, the pivot moves 1 unit west.
        Vector3 hitPosition = groundStartDragPosition - GetGroundPointAtScreenPoint(touchPosition);
      
        updateCameraPivotPosition(hitPosition);

        // Calculates inertional value avoiding end drag noise.
        this.dragInertion = hitPosition;
    }

    /// <summary>
    /// Raises the camera end drag event and starts the drag inertion.
    /// </summary>
    /// <param name="delta"></param>
    public void OnCameraEndDrag(GameObject go, Vector2 delta)
    {
        // Sensitivity is applied once at release, not per frame.
        this.dragInertion *= dragInertionSensitivity;

        StartCoroutine("cameraDragInertion");
    }

    private IEnumerator cameraDragInertion()
    {
        // Stops once the step length falls below 0.01 units.
        while (dragInertion.sqrMagnitude > 0.0001f)
        {
            // Each frame the step shrinks toward zero and is still added to the pivot, so the
            // glide eases out and stays inside limitArea.
            dragInertion = Vector3.Lerp(
                dragInertion,
                Vector3.zero,
                dragInertionDamping * Time.deltaTime);

            updateCameraPivotPosition(dragInertion);
            yield return null;
        }
    }

    /// <summary>
    /// Rotates the camera on Y axis between rotateLimit.
    /// </summary>
    /// <param name="delta">Delta Horizontal.</param>
    public void OnCameraRotateHorizontal(GameObject go, float delta)
    {
        // The clamp is on the absolute yaw, so the view turns at most rotateLimit degrees either
        // side of world yaw 0.
        this.targetRotationY = Mathf.Clamp(this.targetRotationY + delta * rotateSpeed, -rotateLimit, rotateLimit);
    }

    /// <summary>
    /// Changes the camera height.
    /// </summary>
    /// <param name="delta">Delta Pinch.</param>
    public void OnCameraChangeHeight(GameObject go, float delta)
    {
        // Negative pinch delta raises the camera toward the top position, positive lowers it; zero
        // leaves the target unchanged.
        if(delta < 0)
        {
            targetHeightPosition = Vector3.MoveTowards(
                targetHeightPosition, maxHeightPosition, delta * -this.heightPinchSpeed);
        } 
        else if (delta > 0)
        {
            targetHeightPosition = Vector3.MoveTowards(
                targetHeightPosition, minHeightPosition, delta * this.heightPinchSpeed);
        }
    }

    void LateUpdate()
    {
        // Lerp with a per-second rate eases toward the target without reaching it exactly.
        if (this.currentRotationY != this.targetRotationY)
        {
            this.currentRotationY = Mathf.LerpAngle(
                this.currentRotationY, this.targetRotationY, this.rotateLerpSpeed * Time.deltaTime);
            this.transform.eulerAngles = new Vector3(
                this.transform.eulerAngles.x, this.currentRotationY, this.transform.eulerAngles.z);
        }

        if (this.CameraTransform.localPosition != targetHeightPosition)
        {
            this.CameraTransform.localPosition = Vector3.Lerp(
                this.CameraTransform.localPosition, targetHeightPosition, heightLerpSpeed * Time.deltaTime);
            // Re-aiming after each height step keeps the pivot centred in view.
            this.CameraTransform.LookAt(this.transform);
        }
    }

    /// <summary>
    /// Updates the camera limits.
    /// </summary>
    private void UpdateCameraLimits()
    {
        // Only X and Z are clamped; the pivot's height is left as it is.
        Vector3 curPos = targetDragPosition;

        if (curPos.x < this.limitArea.xMin) { // left
            curPos.x = this.limitArea.xMin;
        }
        else if (curPos.x > this.limitArea.xMax) { // right
            curPos.x = this.limitArea.xMax;
        }

        if (curPos.z < this.limitArea.yMin) { // bot
            curPos.z = this.limitArea.yMin;
        }
        else if (curPos.z > this.limitArea.yMax) { // top
            curPos.z = this.limitArea.yMax;
        }

        targetDragPosition = curPos;
    }

    /// <summary>
    /// Raises the draw gizmos event.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;

        // Draw camera drag limit box.
        Gizmos.DrawLine(
          new Vector3(this.limitArea.xMin, 0.5f, this.limitArea.yMin),
          new Vector3(this.limitArea.xMax, 0.5f, this.limitArea.yMin));
        Gizmos.DrawLine(
          new Vector3(this.limitArea.xMax, 0.5f, this.limitArea.yMin),
          new Vector3(this.limitArea.xMax, 0.5f, this.limitArea.yMax));
        Gizmos.DrawLine(
          new Vector3(this.limitArea.xMax, 0.5f, this.limitArea.yMax),
          new Vector3(this.limitArea.xMin, 0.5f, this.limitArea.yMax));
        Gizmos.DrawLine(
          new Vector3(this.limitArea.xMin, 0.5f, this.limitArea.yMax),
          new Vector3(this.limitArea.xMin, 0.5f, this.limitArea.yMin));

        // point of Raycasted coordinate
        Vector3 bl  = GetHitPointWithPlane(new Vector3(0, 0, 0));
        // Viewport coordinates run from 0 to 1, so these four rays pass through the screen
        // corners.
        Vector3 tl  = GetHitPointWithPlane(new Vector3(0, 1, 0));
        Vector3 br  = GetHitPointWithPlane(new Vector3(1, 0, 0));
        Vector3 tr  = GetHitPointWithPlane(new Vector3(1, 1, 0));

        // Draw the viewport corners projected onto the ground plane.
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(CameraTransform.position, bl);
        Gizmos.DrawLine(CameraTransform.position, br);
        Gizmos.DrawLine(CameraTransform.position, tl);
        Gizmos.DrawLine(CameraTransform.position, tr);
        Gizmos.DrawLine(bl, tl);
        Gizmos.DrawLine(tl, tr);
        Gizmos.DrawLine(tr, br);
        Gizmos.DrawLine(br, bl);

        // debug target drag position.
        Gizmos.DrawLine(
         CameraTransform.position,
         this.transform.position);

        // debug height drag position
        Gizmos.DrawLine(
         CameraTransform.position,
            BottomCameraPosition.position);
    }

    /// <summary>
    /// Gets the hit point with plane.
    /// </summary>
    /// <returns>The hit point with plane.</returns>
    /// <param name="direction">Direction.</param>
    private Vector3 GetHitPointWithPlane(Vector3 direction)
    {
        Ray raycast = GetCamera.ViewportPointToRay(direction);
        float distance;

        _groundPlane.Raycast(raycast, out distance);
        return raycast.GetPoint(distance);
    }
}
