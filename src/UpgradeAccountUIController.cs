using System;
using UnityEngine;
using IxdalorTools;

/// <summary>
/// The popup that offers a guest to register (with Facebook or the platform account) and a platform user to link
/// Facebook. Its buttons send FacebookButton, IxdalorButton and LaterButton; the callback gets whether the user is
/// registered once the popup closes. The map keeps it in its scene and hides it on close; shown by PopupManager
/// (UpgradeAccountScene) it closes as its popups do.
/// </summary>
public class UpgradeAccountUIController : PopupController
{
	[SerializeField] private GameObject ixdalorUserText;
	[SerializeField] private GameObject guestText;

	private Action<bool> callback;

	public void ActivateIxdalorUserText(bool active)
	{
		ixdalorUserText.SetActive(active);
	}

	public void ActivateGuestText(bool active)
	{
		guestText.SetActive(active);
	}

	public void SetCallback(Action<bool> callback)
	{
		this.callback = callback;
	}

	private void FacebookButton()
	{
		if (IxdalorHelper.Instance.ThisIsAIxdalorUserNotAFacebook())
		{
			IxdalorHelper.Instance.LinkGuestUserWithFacebook(Finished);
		}
		else
		{
			IxdalorHelper.Instance.UpgradeGuestUserWithFacebook(Finished);
		}
	}

	private void IxdalorButton()
	{
		IxdalorHelper.Instance.UpgradeGuestUserWithIxdalor(Finished);
	}

	private void LaterButton()
	{
		Close(false);
	}

	private void Finished()
	{
		Close(IxdalorHelper.Instance.IsRegisteredUser());
	}

	private void Close(bool upgraded)
	{
		Action<bool> done = callback;
		callback = null;
		if (model != null)
		{
			OnCloseButton();
		}
		else
		{
			gameObject.SetActive(false);
		}
		if (done != null)
		{
			done(upgraded);
		}
	}
}
