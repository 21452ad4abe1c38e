/*
 * Tracks touches each frame and derives two-finger pinch and twist values from them. UpdateTouches
 * rebuilds the touch dictionary from Input.touches through MobileUpdate, then
 * CalculateMobileMotion reads Input.touches again to fill pinch distance and turn angle, which
 * callers read through the properties. EditorUpdate and CalculateEditorMotion simulate touches
 * with the mouse, but nothing in this class calls them, and axisDelta is only ever reset to zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class TouchControl : MonoSingleton<TouchControl> {
	
	/// <summary>
	/// With both minimums at 0, any nonzero change passes the threshold tests; the turn delta in
	/// degrees is scaled by about 1.57.
	/// </summary>
	const float _pinchTurnRatio = Mathf.PI / 2;
	const float _minTurnAngle = 0;
	
	const float _pinchRatio = 1;
	const float _minPinchDistance = 0;
	
	const float _panRatio = 1;
	const float _minPanDistance = 0;
	
	float _turnAngleDelta = 0;
	float _turnAngle = 0;
	
	float _pinchDistanceDelta = 0;
	float _pinchDistance = 0;
	
	float _axisDelta = 0;
	
	Dictionary<int, Info> _touches = new Dictionary<int, Info>();
	
	/// <summary>
	/// Gives the first pair the dictionary enumerates, or a default pair with key 0 and a null Info
	/// when there are no touches.
	/// </summary>
	public KeyValuePair<int, Info> firstTouch {
		get {
			foreach (KeyValuePair<int, TouchControl.Info> kvp in _touches)
				return kvp;
			return new KeyValuePair<int, Info>();
		}
	}
	
	/// <summary>
	/// Gives the second enumerated pair, or a default pair when fewer than two touches exist.
	/// </summary>
	public KeyValuePair<int, Info> secondTouch {
		get {
			if (_touches.Count > 1) {
				int count = 0;
				foreach (KeyValuePair<int, TouchControl.Info> kvp in _touches) {
					if (count == 1)
						return kvp;
					count++;
				}
			}
			return new KeyValuePair<int, Info>();
		}
	}
	
	public float turnAngleDelta {
		get {
			return _turnAngleDelta;
		}
	}
	
	public float turnAngle {
		get {
			return _turnAngle;
		}
	}
	
	public float pinchDistanceDelta {
		get { 
			return _pinchDistanceDelta;
		}
	}
	
	public float pinchDistance {
		get {
			return _pinchDistance;
		}
	}
	void CalculateMobileMotion () 
	{
		// Everything is zeroed each call, so the values stay zero unless exactly two touches exist
		// and at least one of them moved.
		_pinchDistance = _pinchDistanceDelta = 0;
		_turnAngle = _turnAngleDelta = 0;
		
		if (touches.Count == 2) {
			
			Touch firstTouch = Input.touches[0];
			Touch secondTouch = Input.touches[1];
			
			if (firstTouch.phase == TouchPhase.Moved || secondTouch.phase == TouchPhase.Moved) {
				
				// for pinch --
				_pinchDistance = Vector2.Distance(firstTouch.position, secondTouch.position);
				// Last frame's positions are rebuilt by subtracting deltaPosition; e.g. fingers
				// now 100 apart that each moved 5 outward were 90 apart, giving a delta of +10.
				float prevPinchDistance = Vector2.Distance(firstTouch.position - firstTouch.deltaPosition, secondTouch.position - secondTouch.deltaPosition);
				_pinchDistanceDelta = _pinchDistance - prevPinchDistance;
				
				if (Mathf.Abs(_pinchDistanceDelta) > _minPinchDistance)
					_pinchDistanceDelta *= _pinchRatio;
				else
					_pinchDistance = _pinchDistanceDelta = 0;
				
				// for turn --
				_turnAngle = GetAngle(firstTouch.position, secondTouch.position);
				float prevTurnAngle = GetAngle(firstTouch.position - firstTouch.deltaPosition, secondTouch.position - secondTouch.deltaPosition);
				
				// DeltaAngle wraps the difference into -180..180, so a turn from 350 to 10 gives
				// 20, not -340.
				_turnAngleDelta = Mathf.DeltaAngle(prevTurnAngle, _turnAngle);
				
				if (Mathf.Abs(_turnAngleDelta) > _minTurnAngle)
					_turnAngleDelta *= _pinchTurnRatio;
				else
					_turnAngle = _turnAngleDelta = 0;
				
			}
			
		}
	}
	
	
	/// <summary>
	/// Mouse y stands in for pinch distance and x for angle; e.g. y moving from 290 to 300 gives a
	/// pinch delta of 20.
	/// </summary>
	void CalculateEditorMotion () {
		
		_pinchDistanceDelta = 0;
		_turnAngleDelta = 0;
		
		if (touches.Count == 2) {
			
			_pinchDistanceDelta = (Input.mousePosition.y - _pinchDistance) * 2;
			_pinchDistance = Input.mousePosition.y;
			
			_turnAngleDelta = (Input.mousePosition.x - _turnAngle) * 0.5f;
			_turnAngle = Input.mousePosition.x;
			
		} else {
			
			// Outside two-touch frames only the position is recorded, so the first two-touch frame
			// measures from the previous frame.
			_pinchDistance = Input.mousePosition.y;
			
			_turnAngle = Input.mousePosition.x;
			
		}
		
	}
	
	
	public float axisDelta {
		get {
			return _axisDelta;
		}
	}
	
	public int touchCount {
		get {
			return _touches.Count;
		}
	}
	
	public Dictionary<int, Info> touches {
		get {
			return _touches;
		}
	}
	
	#region Enum
	public enum Phase {
		Null,
		Began,
		Moved,
		Idle,
		Ended
	}
	#endregion
	
	#region Info
	public class Info {
		public Phase phase = Phase.Null;
		public Vector3 position = Vector3.zero;
		public Vector3 beganPosition = Vector3.zero;
	}
	#endregion
	
	
	public void UpdateTouches() {
		
		_axisDelta = 0;
		// MobileUpdate has to run first so the touch count checked in CalculateMobileMotion
		// belongs to this frame.
		MobileUpdate();
		CalculateMobileMotion();
	}
	
	
	
	void EditorUpdate() {
		
		// 0 - left, 1 - right, -1 - no buttons pressed
		int button = Input.GetMouseButton(1) ? 1 : Input.GetMouseButton(0) ? 0 : -1;
		
		for (int i = 0; i < 2; ++i) {
			
			// The right button drives both simulated touches 0 and 1, the left button only touch
			// 0.
			if (button >= i) {
				
				if (!_touches.ContainsKey(i)) {
					
					_touches.Add(i, new Info());
					_touches[i].phase = Phase.Began;
					_touches[i].beganPosition = _touches[i].position = Input.mousePosition;
					
				} else if (_touches[i].position != Input.mousePosition) {
					
					_touches[i].phase = Phase.Moved;
					_touches[i].position = Input.mousePosition;
					
				} else {
					
					_touches[i].phase = Phase.Idle;
					_touches[i].position = Input.mousePosition;
					
				}
				
			} else {
				
				if (_touches.ContainsKey(i)) {
					
					// A released touch reports Ended for one frame and is removed on the next.
					if (_touches[i].phase != Phase.Ended) {
						
						_touches[i].phase = Phase.Ended;
						_touches[i].position = Input.mousePosition;
						
					} else {
						
						_touches.Remove(i);
						
					}
					
				}
				
			}
			
		}
		
	}
	
	
	void MobileUpdate () {
		
		// Rebuilt from scratch each frame, keyed by fingerId; because each Info is new,
		// beganPosition stays zero after the Began frame.
		_touches.Clear();
		
		foreach (Touch touch in Input.touches) {
			
			Info info = new Info();
			
			if (touch.phase == TouchPhase.Began) {
				
				info.phase = Phase.Began;
				
			} else if (touch.phase == TouchPhase.Moved) {
				
				info.phase = Phase.Moved;
				
			} else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				
				// Canceled touches are reported as Ended.
				info.phase = Phase.Ended;
				
			} else if (touch.phase == TouchPhase.Stationary) {
				
				info.phase = Phase.Idle;
				
			} else {
				
				info.phase = Phase.Null;
				
			}
			
			info.position = touch.position;
			
			if (info.phase == Phase.Began)
				info.beganPosition = info.position;
			
			_touches.Add(touch.fingerId, info);
			
		}
		
	}
	
	
	
	/// <summary>
	/// Vector2.Angle is unsigned (0..180); the cross product z equals -v1.y, so a downward v1 maps
	/// to 360 minus the angle, e.g. (0,-1) gives 270.
	/// </summary>
	float GetAngle (Vector2 pos1, Vector2 pos2) {
		
		Vector2 v1 = pos2 - pos1;
		Vector2 v2 = Vector2.right;
		
		float result = Vector2.Angle(v1, v2);
		if (Vector3.Cross(v1, v2).z > 0)
			result = 360 - result;
		
		return result;
		
	}
	
}
