/*
 * Tracks up to _maxNumberOfTouches touches by index. When a touch begins, it records the start
 * position and raycasts from TouchCamera to store the object hit. Moving or stationary touches
 * update the current position, and ended or canceled touches clear the stored object. Getters
 * derive swipe distance and angle from those positions and convert positions to world space
 * through Camera.main. Optional TouchKit pinch and pan recognizers store their latest deltas for
 * polling.
 */
using UnityEngine;

public class TouchInput : MonoBehaviour
{
	#region Variables

	/// <summary>
	/// Per-touch slots indexed by touch order, all sized once in Start from _maxNumberOfTouches.
	/// </summary>
	private Vector2[] _firstTouchPos;
	private Vector2[] _currentTouchPos;
	private GameObject[] _objectTouched;
	private Touch[] _firstTouch;
	
	/// <summary>
	/// Must be set before Start to size the arrays; a later change alters only how many touches
	/// HandleTouch reads.
	/// </summary>
	private int _maxNumberOfTouches = 1;
	private bool _isTouchEnabled = true;
	
	// We use left layer
	private Camera TouchCamera = null;
	
	// values for latest assigned values
	private float _pinchScaleValue = 0f;
	/// <summary>
	/// Written only by the pan recognizer's event, so it keeps the last delta until the next
	/// recognition.
	/// </summary>
	private Vector3 _panDeltaMovement = Vector3.zero;
	
	// gestures
	private TKPinchRecognizer _pinch = null;
	private TKPanRecognizer _pan = null;
	private TKTapRecognizer _tap = null;
	
	#endregion variables
	
	#region Setup

	// Use this for initialization
	void Start()
	{
		_firstTouchPos = new Vector2[_maxNumberOfTouches];
		_currentTouchPos = new Vector2[_maxNumberOfTouches];
		_objectTouched = new GameObject[_maxNumberOfTouches];
		_firstTouch = new Touch[_maxNumberOfTouches];
	}
	
	#endregion Setup

	#region Update
	
	// Update is called once per frame
	void Update()
	{
		// With no touches nothing runs, so positions and the stored object keep their last values.
		if (isTouched() && _isTouchEnabled)
		{
			HandleTouch();
		}
	}
	
	public void SetTouchCamera(Camera camera)
	{
		TouchCamera = camera;
	}
	
	public void SetTouchMaxNumber(int num)
	{
		_maxNumberOfTouches = num;		
	}
	
	public void SetTouchEnabled(bool set)
	{
		_isTouchEnabled = set;		
	}
	
	#region Handle Touch Logic
	private void HandleTouch()
	{
		// Clamps to the maximum; for example, three fingers with a maximum of 1 process only touch
		// 0.
		int touchCount = (Input.touchCount > _maxNumberOfTouches) ? _maxNumberOfTouches : Input.touchCount;
		for (int i = 0; i < touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			SetTouchAction(touch, i);
		}
	}
	
	private void SetTouchAction(Touch touch, int index)
	{
		switch (touch.phase)
		{
		case TouchPhase.Began:
			OnTouchEvent(touch, index);
			break;
		case TouchPhase.Canceled:
		case TouchPhase.Ended:
			OnTouchEnded(touch, index);
			break;
		case TouchPhase.Moved:
		case TouchPhase.Stationary:
			OnTouchMoved(touch,index);
			break;
		}
	}
	
	private void OnTouchEvent(Touch touch, int index)
	{
		_firstTouch[index] = touch;
		_firstTouchPos[index] = touch.position;		
		
		RaycastHit hit;
		// TouchCamera must have been set through SetTouchCamera beforehand.
		Ray ray = TouchCamera.ScreenPointToRay(touch.position);
		// A miss leaves the slot's earlier object in place; the slot is cleared only on end or
		// cancel.
		if (Physics.Raycast(ray, out hit))
		{
			_objectTouched[index] = hit.collider.gameObject;
		}
	}
	
	private void OnTouchMoved(Touch touch, int index)
	{
		if (_currentTouchPos.Length >= index + 1)
		{
			_currentTouchPos[index] = touch.position;
		}
	}
	
	private void OnTouchEnded(Touch touch, int index)
	{
		// The null check covers a touch ending before Start has allocated the arrays.
		if (_objectTouched != null)
		{
			_objectTouched[index] = null;
		}
	}
	
	private void OnTouchCanceled(Touch touch, int index)
	{
		OnTouchEnded(touch, index);
	}
	
	private void OnTouchStationary(Touch touch, int index)
	{
		OnTouchMoved(touch,index);
	}
	#endregion
	
	#region tool functions
	
	/// <summary>
	/// Returns degrees in the range 0 to 360, counterclockwise from +x; for example, (0,0) to
	/// (0,-1) gives Atan2 = -90, which becomes 270.
	/// </summary>
	private float CalculateVector2Angle(Vector2 initPoint, Vector2 endPoint)
	{
		Vector2 deltaVec = endPoint - initPoint;
		float angle = Mathf.Atan2(deltaVec.y, deltaVec.x);
		float degreeAngle = angle * Mathf.Rad2Deg;
		if (degreeAngle < 0)
		{
			degreeAngle += 360;
		}
		return degreeAngle;
	}
	
	private float CalculateVector2Distance(Vector2 initPos, Vector2 endPos)
	{
		return Vector2.Distance(initPos, endPos);
	}
	
	#endregion tool functions
	
	#endregion Update

	#region Users Functions
	
	public bool isTouched()
	{
		// Reports raw device touches, regardless of _isTouchEnabled or whether anything was hit.
		if (Input.touchCount > 0)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public bool IsTouchingAnObject()
	{
		if (_objectTouched != null && System.Array.Exists(_objectTouched, o => o != null))
		{
			return true;
		}
		else 
		{
			return false;
		}
	}
	
	public float GetSwipeDistance()
	{
		// The index-0 getters skip the touch-count check, so after release they still return
		// values from the last recorded touch.
		float maxDistance = CalculateVector2Distance(_firstTouchPos[0], _currentTouchPos[0]);
		return maxDistance;
	}
	
	public float GetSwipeAngle()
	{
		float angle = CalculateVector2Angle(_firstTouchPos[0], _currentTouchPos[0]);
		return angle;
	}
	
	public GameObject GetTouchedObject()
	{
		return _objectTouched[0];
	}
		
	public Vector2 GetTouchPosition()
	{
		// The screen point gets z 0 when converted, and the result's z is dropped when it is
		// returned as a Vector2.
		return Camera.main.ScreenToWorldPoint(_currentTouchPos[0]);
	}
	
	public float GetSwipeDistance(int index)
	{
		// Checks the live touch count, so a released touch reports 0 instead of its last distance.
		if (Input.touchCount >= index + 1)
		{
			float maxDistance = CalculateVector2Distance(_firstTouchPos[index], _currentTouchPos[index]);
			return maxDistance;
		}
		else
		{
			return 0;
		}
	}
	
	public float GetSwipeAngle(int index)
	{
		if (Input.touchCount >= index + 1)
		{
			float angle = CalculateVector2Angle(_firstTouchPos[index], _currentTouchPos[index]);
			return angle;
		}
		else
		{
			return 0;
		}
	}
	
	public GameObject GetTouchedObject(int index)
	{
		// Checks only the array length, so this returns the stored object, or null once the touch
		// has ended.
		if (_objectTouched.Length >= index + 1)
		{
			return _objectTouched[index];
		}
		else
		{
			return null;
		}
	}
	
	public Vector2 GetTouchPosition(int index)
	{
		if (_currentTouchPos.Length >= index + 1)
		{
			return Camera.main.ScreenToWorldPoint(_currentTouchPos[index]);
		}
		else
		{
			return Vector2.zero;
		}
	}
	
	public float GetPinchValue()
	{
		return _pinchScaleValue;	
	}
	
	public Vector3 GetPanValue()
	{
		return _panDeltaMovement;	
	}
	
	public void InitializePinchTouchGesture()
	{
		_pinch = new TKPinchRecognizer();
		
		// Process the pinch
		_pinch.gestureRecognizedEvent += ( r ) =>
		{
			// Reads through the _pinch field, so the value comes from the most recently created
			// recognizer.
			_pinchScaleValue = _pinch.deltaScale;
		};
		
		TouchKit.addGestureRecognizer( _pinch );
		
	}
	
	public void InitializePanTouchGesture()
	{
		_pan = new TKPanRecognizer();

		// Process the pan
		_pan.gestureRecognizedEvent += ( r ) =>
		{
			_panDeltaMovement = _pan.deltaTranslation;
		};
		
		TouchKit.addGestureRecognizer( _pan );
		
	}
	
	public void InitializeTapTouchGesture()
	{
		_tap = new TKTapRecognizer();
		// Process the tap
		_tap.gestureRecognizedEvent += ( r ) =>
		{
			// Only logs; no tap state is kept for polling.
			Debug.Log( "tap recognizer fired: " + r );
		};
		TouchKit.addGestureRecognizer( _tap );
	}
	
	#endregion Users Functions
	
}
