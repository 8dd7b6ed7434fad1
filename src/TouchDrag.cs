/*
 * Turns the single touch tracked by TouchInput into tap and drag callbacks on the TouchDragHandler
 * of the touched object, polled each FixedUpdate. Time accumulates while a handler is touched, and
 * passing minimumDragTime starts a drag. On release, a short touch becomes a tap and a started
 * drag is ended. A touch on anything without a handler sends OnTouch to defaultTouchHandler.
 */
using UnityEngine;

[RequireComponent(typeof(TouchInput))]
public class TouchDrag : MonoBehaviour {
	public float minimumDragTime;

	public GameObject defaultTouchHandler;

	private TouchInput _touchInput;
	private float _touchTime;
	private bool _dragStarted;
	private TouchDragHandler _touchedObject;

	void Awake()
	{
		_touchInput = gameObject.GetComponent<TouchInput>();
		// This is set in Awake, so it takes effect before TouchInput's Start sizes its arrays by
		// this count.
		_touchInput.SetTouchMaxNumber(1);
		_touchTime = 0f;
		_dragStarted = false;
	}

	void FixedUpdate()
	{
		//We check input
		GameObject touchedObj = _touchInput.GetTouchedObject();
		TouchDragHandler touchedComp = null;
        if (touchedObj != null)
		{
			touchedComp = touchedObj.GetComponent<TouchDragHandler>();
		}

		if (touchedComp != null)
		{
			Debug.Log("BBB got drag object " + touchedComp);
			_touchedObject = touchedComp;
			_touchTime += Time.deltaTime;
			if( !_dragStarted && _touchTime > minimumDragTime )
			{
				_dragStarted = true;
				touchedComp.OnDragStarted();
			}
			else if (_dragStarted)
			{
				touchedComp.OnDragUpdate(_touchInput.GetTouchPosition());
			}
		}
		//if user stop touching
		else if (_touchedObject != null)	
		{
			Debug.Log("BBB ending touch for "+_touchedObject);
			// With minimumDragTime 0.3, a release after 0.2 is a tap; a time of exactly 0.3 never
			// started a drag, so it falls to the final branch and fires nothing.
			if (_touchTime > 0 && _touchTime < minimumDragTime)	//We got a tap
			{
				_touchTime = 0;
				_touchedObject.OnTap();
                _touchedObject = null;
			}
			else if (_dragStarted && _touchTime >= minimumDragTime)	//We had a drag 
			{
				_touchTime = 0;
				_dragStarted = false;
				_touchedObject.OnDragEnded();
				_touchedObject = null;
			}
			else	//Default case, so if _dragStarted == false && _touchTime >= minimumDragTime
			{
				_touchTime = 0;
				_dragStarted = false;
                _touchedObject = null;				
			}
		}
		//We touched the screen but not an interactable object
		else if (_touchInput.isTouched())
		{
			Debug.Log("BBB got touch " + touchedObj);
            defaultTouchHandler.SendMessage("OnTouch");
		}
	}
}
