using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The camera on the same object is used for every raycast, so the component has to sit on it.
/// </summary>
[RequireComponent(typeof(Camera))]
public class WorldInputManager : MonoBehaviour
{

    const float _pinchRatio = 1;
    const float _minPinchDistance = 0;

    public class MouseOrTouch
    {
        public int touchID;
        public MouseOrTouchPhase phase;
        public Vector2 pos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public GameObject current;
        public GameObject pressed;
        public bool dragStarted;
    }

    public enum MouseOrTouchPhase
    {
        Undefined,
        PressBegan,
        PressMoved,
        Ended,
    }

    private static WorldInputManager instance;
    int raycastMask;

    public LayerMask eventReceiverMask = -1;
    public bool debug = false;
    public bool useMouse = true;
    public bool useTouch = true;
    public bool useKeyboard = true;
    public float mouseDragThreshold = 4f;
    public float mouseClickThreshold = 10f;
    public float touchDragThreshold = 40f;
    public float touchClickThreshold = 40f;
    /// <summary>
    /// A negative value means the camera's whole clip range is used, and -1 on the mask means the
    /// camera's culling mask; both are settled in Awake.
    /// </summary>
    public float raycastDistance = -1f;
    public GameObject fallThrough;

    // Last raycast
    RaycastHit lastHit;

    // Mouse input processing
    MouseOrTouch mMouse = new MouseOrTouch();
    GameObject mHighlighted;
    GameObject mHover;
    List<MouseOrTouch> mTouches = new List<MouseOrTouch>();
    public GameObject hoveredObject;

    RaycastHit mEmpty = new RaycastHit();

    private Camera mCam;

    /// <summary>
    /// Convenience function that retrieves the camera attached to the game object.
    /// </summary>

    public Camera WorldCamera
    {
        get
        {
            // The legacy camera property does a component lookup, so the result is cached.
            if (mCam == null) mCam = camera;
            return mCam;
        }
    }


    /// <summary>
    /// Number of active touches.
    /// </summary>

    public int TouchCount
    {
        get
        {
            int count = 0;

            foreach (var touch in mTouches)
                count++;

            // The mouse is counted as one more contact whenever it is in any phase other than
            // Undefined.
            if (mMouse.phase != MouseOrTouchPhase.Undefined)
                count++;

            return count;
        }
    }

    /// <summary>
    /// Raycast into the screen.
    /// </summary>

    public bool Raycast(Vector3 inPos, out RaycastHit hit)
    {
        hit = mEmpty;

        Vector3 viewPos = WorldCamera.ScreenToViewportPoint(inPos);

        if (float.IsNaN(viewPos.x) || float.IsNaN(viewPos.y))
            return false;

        // Points outside the viewport are rejected before the ray is cast, and in that case
        // hoveredObject keeps its old value.
        if (viewPos.x < 0f || viewPos.x > 1f || viewPos.y < 0f || viewPos.y > 1f) return false;

        Ray ray = WorldCamera.ScreenPointToRay(inPos);

        // Side effect: a hit sets hoveredObject and a miss sets it to null, and other code reads
        // this field.
        if (Physics.Raycast(ray, out hit, raycastDistance, raycastMask))
        {
            hoveredObject = hit.collider.gameObject;
            return true;
        }

        hoveredObject = null;

        return false;
    }

    /// <summary>
    /// Is the mouse or touch highlighting something already?
    /// </summary>

    public bool IsHighlighted(GameObject go) { return mHighlighted == go; }

    /// <summary>
    /// Update the current highlighted object.
    /// </summary>

    void Highlight(GameObject go, bool highlighted)
    {
        if (go != null)
        {
            if (mHighlighted == go && !highlighted)
            {
                mHighlighted = null;
                // Sends "OnHover" rather than "OnWorldHover", so the listener's hover callback is
                // not fired by this call.
                Notify(go, "OnHover", false);
                return;
            }

            if (highlighted)
            {
                mHighlighted = go;
                Notify(go, "OnHover", true);
            }
        }
    }

    /// <summary>
    /// Send a notification to the specified object.
    /// Also sends a notification to the 'fall-through' object if one is specified.
    /// </summary>

    public void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null)
        {
            // Notify the hovered object
            go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        }

        // The fall-through object receives every notification as well, even when go is null, but
        // only once when it is go itself; Awake sets it to this object if none is assigned.
        if (fallThrough != null && fallThrough != go)
        {
            // Notify the global fall-through handler
            fallThrough.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Get or create a touch event.
    /// </summary>

    public MouseOrTouch GetOrAddTouch(int id)
    {
        foreach (var touch in mTouches)
        {
            if (touch.touchID == id)
                return touch;
        }

        MouseOrTouch t = new MouseOrTouch();
        t.touchID = id;
        mTouches.Add(t);

        return t;
    }

    /// <summary>
    /// Remove a touch event from the list.
    /// </summary>

    public void RemoveTouch(int id)
    {
        // Walks backwards so RemoveAt does not skip entries that follow a removed one.
        for (int i = mTouches.Count - 1; i >= 0; i--)
        {
            if (mTouches[i].touchID == id)
                mTouches.RemoveAt(i);
        }
    }

    public static WorldInputManager Get()
    {
        return instance;
    }

    void Awake()
    {
        // The last instance to wake becomes the one returned by Get.
        instance = this;

        if (fallThrough == null)
            fallThrough = gameObject;

        if (raycastDistance < 0f)
            raycastDistance = WorldCamera.farClipPlane - WorldCamera.nearClipPlane;

        if (eventReceiverMask == -1)
            eventReceiverMask = WorldCamera.cullingMask;

        raycastMask = WorldCamera.cullingMask & eventReceiverMask; // Combine the camera's culling mask and the event receiver mask. Otherwise even InputManager somewhere in the scene can block interactions

        // Platform overrides the Inspector flags: mobile only uses touch, the editors only use the
        // mouse, and other platforms keep what was set.
        if (Application.platform == RuntimePlatform.IPhonePlayer
            || Application.platform == RuntimePlatform.Android)
        {
            useMouse = false;
            useTouch = true;

            if (Application.platform == RuntimePlatform.IPhonePlayer)
                useKeyboard = false;
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor
               || Application.platform == RuntimePlatform.OSXEditor)
        {
            useTouch = false;
            useMouse = true;
        }

        // The starting mouse position is stored so the first frame's delta is not measured from
        // zero.
        mMouse.pos.x = Input.mousePosition.x;
        mMouse.pos.y = Input.mousePosition.y;
    }

    /// <summary>
    /// Main update loop.
    /// </summary>

    void Update()
    {
        // While UI input is active, world input is skipped completely and its per-frame state is
        // not advanced.
        if (InputContext.InputType == InputType.UI)
            return;

        if (useMouse)
            ProcessMouse();

        if (useTouch)
            ProcessTouches();
    }


    /// <summary>
    /// Process mouse events.
    /// </summary>
    void ProcessMouse()
    {
        // Current position, independent of touch count
        Vector2 currentPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

        // Mouse moved, send the notifications
        if (mMouse.pos != currentPos)
        {
            Raycast(currentPos, out lastHit);
        }

        // The delta is taken every frame, but the raycast only runs when the mouse moves, so
        // current can lag behind objects that move under a still cursor.
        mMouse.delta = currentPos - mMouse.pos;
        mMouse.pos = currentPos;
        mMouse.current = hoveredObject;

        // Double-check if the hovered object has changed.
        // If the highlight has changed, we need to update it 
        if (mHover != hoveredObject)
        {
            Highlight(mHover, false);
            mHover = hoveredObject;
            Highlight(mHover, true);
        }

        mMouse.touchID = -1;
        mMouse.phase = MouseOrTouchPhase.Undefined;

        // Button 1 is checked after button 0, so if both are held the right button wins.
        for (int i = 0; i < 2; ++i)
        {
            if (Input.GetMouseButtonDown(i))
            {
                mMouse.phase = MouseOrTouchPhase.PressBegan;
                mMouse.totalDelta = Vector2.zero;
                mMouse.touchID = i;
            }
            else if (Input.GetMouseButton(i))
            {
                mMouse.phase = MouseOrTouchPhase.PressMoved;

                mMouse.touchID = i;
            }
            else if (Input.GetMouseButtonUp(i))
            {
                mMouse.phase = MouseOrTouchPhase.Ended;
                mMouse.touchID = i;
            }
        }

        // Frames with no button activity keep touchID at -1 and dispatch nothing.
        if (mMouse.touchID == 0)
            HandleSingleTouchOrLeftMouseButton(mMouse);
        else if (mMouse.touchID == 1)
            HandleRightMouseButton();
    }


    /// <summary>
    /// Process all active touch events (iPhone).
    /// </summary>

    void ProcessTouches()
    {
        MouseOrTouch t1 = null;
        MouseOrTouch t2 = null;

        for (int i = 0, count = Input.touchCount; i < count; ++i)
        {
            Touch input = Input.GetTouch(i);
            int id = input.fingerId;
            MouseOrTouch touch = GetOrAddTouch(id);

            // Raycast into the screen
            if (Raycast(input.position, out lastHit))
            {
                touch.current = hoveredObject;
            }
            else
            {
                // A miss routes the touch to the fall-through object, unlike the mouse, which gets
                // null.
                hoveredObject = fallThrough;
                touch.current = hoveredObject;
            }

            touch.delta = Vector2.zero;

            if (input.phase == TouchPhase.Began)
            {
                touch.phase = MouseOrTouchPhase.PressBegan;
                touch.totalDelta = Vector2.zero;
            }
            else if (input.phase == TouchPhase.Moved || input.phase == TouchPhase.Stationary)
            {
                touch.delta = input.position - touch.pos;
                touch.phase = MouseOrTouchPhase.PressMoved;
            }
            else if (input.phase == TouchPhase.Ended || input.phase == TouchPhase.Canceled)
            {
                touch.delta = input.position - touch.pos;
                touch.phase = MouseOrTouchPhase.Ended;
                // The touch is removed from the list but the local reference is still updated and
                // dispatched below, so the Ended phase is still delivered.
                RemoveTouch(id);
            }

            touch.pos = input.position;

            if (i == 0)
                t1 = touch;
            else if (i == 1)
                t2 = touch;

            // A single touch is handled on each iteration, while two touches are handled once,
            // after the second has been updated.
            if (count == 1)
                HandleSingleTouchOrLeftMouseButton(t1);
            else if (count == 2
                  && i == 1)
                HandleTwoTouches(t1, t2);
        }
    }

    /// <summary>
    /// Process touch or mouse events.
    /// </summary>

    void HandleSingleTouchOrLeftMouseButton(MouseOrTouch currentTouch)
    {
        bool isMouse = currentTouch == mMouse;

        // Touch uses wider thresholds than the mouse because finger contacts jitter more.
        float dragThreshold = isMouse ? mouseDragThreshold : touchDragThreshold;
        float clickThreshold = isMouse ? mouseClickThreshold : touchClickThreshold;

        if (currentTouch.phase == MouseOrTouchPhase.PressBegan)
        {
            currentTouch.dragStarted = false;
            currentTouch.pressed = currentTouch.current;
            Notify(currentTouch.pressed, "OnWorldPress", true);
        }
        else if (currentTouch.phase == MouseOrTouchPhase.PressMoved)
        {
            currentTouch.totalDelta += currentTouch.delta;
            float mag = currentTouch.totalDelta.magnitude;

            // If the drag process has started, send a drag notification
            if (currentTouch.dragStarted)
                Notify(currentTouch.pressed, "OnWorldDrag", currentTouch.delta);

            // If the dragging hasn't started yet, but we've dragged far enough, start it
            if (!currentTouch.dragStarted && dragThreshold < mag)
            {
                currentTouch.dragStarted = true;
                Notify(currentTouch.pressed, "OnWorldStartDrag", currentTouch.pos);
            }
        }
        else if (currentTouch.phase == MouseOrTouchPhase.Ended)
        {
            Notify(currentTouch.pressed, "OnWorldPress", false);

            // If the dragging is taking place, send the final notification
            if (currentTouch.dragStarted)
            {
                // The end-of-drag message carries the last frame's delta, not the total distance
                // moved.
                Notify(currentTouch.pressed, "OnWorldEndDrag", currentTouch.delta);
            }

            // If this is the mouse, trigger the hover event as well
            if (isMouse && currentTouch.pressed == mHover)
            {
                Notify(currentTouch.pressed, "OnWorldHover", true);
            }

            // If the dragging hasn't ever started, we should trigger a click
            if (!currentTouch.dragStarted)
            {
                // Same object as the pressed fiend?
                if (currentTouch.pressed == currentTouch.current ||
                    currentTouch.totalDelta.magnitude < clickThreshold)
                {
                    Notify(currentTouch.pressed, "OnWorldClick", null);
                }
            }

            currentTouch.dragStarted = false;
            currentTouch.pressed = null;
        }
    }

    void HandleTwoTouches(MouseOrTouch touch1, MouseOrTouch touch2)
    {
        // Pinch and rotate are sent only to the fall-through object, not to the objects being
        // touched.
        pinchDistanceDelta = 0;
        turnAngleDelta = 0;

        if (touch1.phase == MouseOrTouchPhase.PressMoved || touch2.phase == MouseOrTouchPhase.PressMoved)
        {

            // for pinch
            float currentPinchDistance = Vector2.Distance(touch1.pos, touch2.pos);
            // Previous positions come from each touch's stored frame delta; delta is zero on
            // Began, so the first frame gives no pinch.
            float prevPinchDistance = Vector2.Distance(touch1.pos - touch1.delta, touch2.pos - touch2.delta);

            pinchDistanceDelta = currentPinchDistance - prevPinchDistance;

            if (Mathf.Abs(pinchDistanceDelta) > _minPinchDistance)
            {
                pinchDistanceDelta *= _pinchRatio;
                Notify(fallThrough, "OnWorldPinch", pinchDistanceDelta);
            }

            // for turn (always)
            float currentTurnAngle = GetAngle(touch1.pos, touch2.pos);
            float prevTurnAngle = GetAngle(touch1.pos - touch1.delta, touch2.pos - touch2.delta);

            turnAngleDelta = Mathf.DeltaAngle(prevTurnAngle, currentTurnAngle);

            if (Mathf.Abs(turnAngleDelta) > MinTurnAngle)
                Notify(fallThrough, "OnWorldRotate", turnAngleDelta);
        }
    }

    public float MinTurnAngle = 0f;

    float turnAngleDelta = 0f;
    float pinchDistanceDelta = 0f;

    /// <summary>
    /// A right-button drag stands in for two fingers: vertical movement is sent as pinch and
    /// horizontal movement as rotate, in raw pixels.
    /// </summary>
    void HandleRightMouseButton()
    {
        pinchDistanceDelta = mMouse.delta.y;

        if (pinchDistanceDelta != 0)
            Notify(fallThrough, "OnWorldPinch", pinchDistanceDelta);

        turnAngleDelta = mMouse.delta.x;

        if (turnAngleDelta != 0)
            Notify(fallThrough, "OnWorldRotate", turnAngleDelta);
    }

    float GetAngle(Vector2 pos1, Vector2 pos2)
    {
        Vector2 v1 = pos2 - pos1;
        Vector2 v2 = Vector2.right;
 
        float result = Vector2.Angle(v1, v2);
        if (Vector3.Cross(v1, v2).z > 0)
            result = 360 - result;
 
        return result;
    }
}
