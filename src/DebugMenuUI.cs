/*
 * Debug menu handlers that edit the user profile directly: one toggles debugInvincible, and two
 * step debugStartDistance by 250 and refresh its text, which is also refreshed on enable.
 */
using UnityEngine;

public class DebugMenuUI : MonoBehaviour
{
	[SerializeField]tk2dTextMesh startValueTextMesh = null;

	void OnEnable()
	{
		UpdateStartValueTextMesh();
	}

	private void OnToggleInvincible()
	{
		// Any value of 1 or more turns it off; anything lower turns it on as 1.
		if(Singleton<UserProfileManager>.instance.UserProfile.debugInvincible >= 1)
		{
			Singleton<UserProfileManager>.instance.UserProfile.debugInvincible = 0;
		}
		else
		{
			Singleton<UserProfileManager>.instance.UserProfile.debugInvincible = 1;
		}
	}

	void UpdateStartValueTextMesh()
	{
		if(startValueTextMesh != null)
		{
			startValueTextMesh.gameObject.SetActive(false);
			startValueTextMesh.gameObject.SetActive(true);
			startValueTextMesh.text = "" + Singleton<UserProfileManager>.instance.UserProfile.debugStartDistance;
			startValueTextMesh.Commit();
		}
	}

	void OnDecrementStartValue()
	{
		// Floored at 0, so 100 steps down to 0 rather than -150.
		Singleton<UserProfileManager>.instance.UserProfile.debugStartDistance = Mathf.Max(0, Singleton<UserProfileManager>.instance.UserProfile.debugStartDistance - 250);

		UpdateStartValueTextMesh();
	}

	void OnIncrementStartValue()
	{
		Singleton<UserProfileManager>.instance.UserProfile.debugStartDistance = Singleton<UserProfileManager>.instance.UserProfile.debugStartDistance + 250;

		UpdateStartValueTextMesh();
	}
}
