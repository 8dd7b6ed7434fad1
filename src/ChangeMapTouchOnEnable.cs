/*
 * Applies allowTouch to the map controller's touch setting when this object is enabled; with
 * toggle set, disabling applies the opposite value.
 */
using UnityEngine;

public class ChangeMapTouchOnEnable : MonoBehaviour
{
	#region PRIVATE_DEF_VARS
	[SerializeField]
	private MapController mapController = null;
	[SerializeField]
	private bool allowTouch = false;
	[SerializeField]
	private bool toggle = false;
	#endregion
	
	#region PUBLIC_MEMBER_FUNCS
	void OnEnable()
	{
		if (mapController != null)
		{
			mapController.ChangeTouchAllowed(allowTouch);
		}
	}
	
	void OnDisable()
	{
		// Without toggle, the value applied on enable stays in force after disable.
		if (toggle && mapController != null)
		{
			mapController.ChangeTouchAllowed(!allowTouch);
		}
	}
	#endregion
	
}
