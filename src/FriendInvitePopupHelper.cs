/*
 * Opens the friend invite popup. It fetches the ChangeStateButton on the same object once, caches
 * it, and calls its ChangeState.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class FriendInvitePopupHelper : Singleton<FriendInvitePopupHelper> 
{
	private ChangeStateButton changeStateButtonController;
	
	public void LaunchPopup()
	{
		if(changeStateButtonController == null)
		{
			changeStateButtonController = gameObject.GetComponent<ChangeStateButton>();
		}
		
		changeStateButtonController.ChangeState();
	}
}
