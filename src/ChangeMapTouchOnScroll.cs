/*
 * Sets map touch to allowTouch on each OnAreaScrolled call, and to its opposite once the calls
 * stop.
 */
using UnityEngine;

public class ChangeMapTouchOnScroll : MonoBehaviour
{
	#region PRIVATE_DEF_VARS	
	[SerializeField]
	private tk2dUIScrollableArea scrollableArea = null;
	[SerializeField]
	private MapController mapController = null;
	[SerializeField]
	private bool allowTouch = false;
	#endregion
	
	#region PUBLIC_MEMBER_FUNCS
	void OnAreaScrolled()
	{
		if (mapController != null)
		{
			mapController.ChangeTouchAllowed(allowTouch);
		}
		
		// Cancelling first restarts the 0.25 s timer, so EndScroll runs only 0.25 s after the most
		// recent call.
		CancelInvoke("EndScroll");
		Invoke("EndScroll", 0.25f);
	}
	
	private void EndScroll()
	{
		if (mapController != null)
		{
			mapController.ChangeTouchAllowed(!allowTouch);
		}
	}
	#endregion
	
}
