/*
 * One inbox row: it shows the message text, an optional disclaimer line, either an item sprite or
 * a downloaded avatar, and a checkbox. MessageInboxUI sets its messageId and content and listens
 * to OnSelectedStatusChangeEvent. While enabled, the row passes its checkbox changes on to that
 * event and mirrors the state in selected.
 */
using UnityEngine;

public class MessageInboxUIItemHandler : MonoBehaviour {
	
	[SerializeField]
	private tk2dSprite backgroundSprite;
	
	[SerializeField]
	private tk2dTextMesh primaryInboxMessage;
	
	[SerializeField]
	private tk2dTextMesh secondaryInboxMessage;

	[SerializeField]
	private tk2dSprite itemSprite;

	[SerializeField]
	private ImageLoaderUIController imageController;

	[SerializeField]
	private CheckBoxUIController selectItemController;

	[SerializeField]
	private Transform defaultPrimaryTextPosition;

	[SerializeField]
	private Transform specialPrimaryTextPosition;

	/// <summary>
	/// Numeric message id stored as a string; MessageInboxUI sets it and parses it back to an int
	/// when claiming.
	/// </summary>
	public string messageId;
	public bool selected;
	
	public delegate void SelectedStatusChangeNotifier(bool isSelected);
	public event SelectedStatusChangeNotifier OnSelectedStatusChangeEvent;
	
	private void Start() {
	}
	
	private void OnEnable() {
		selectItemController.OnChangeStatusEvent += OnChangeSelectedEvent;
	}

	private void OnDisable() {
		selectItemController.OnChangeStatusEvent -= OnChangeSelectedEvent;
	}
	
	private void OnChangeSelectedEvent(bool isSelected) {
		if(OnSelectedStatusChangeEvent != null) {
			// Listeners run before selected is updated, so during the callback selected still
			// holds the old state.
			OnSelectedStatusChangeEvent(isSelected);
		}
		selected = isSelected;
	}

	public void SetItemSprite(string itemSpriteName)
	{
		// The sprite and the avatar are exclusive; whichever was set last is the one shown.
		imageController.gameObject.SetActive(false);
		itemSprite.gameObject.SetActive(true);
		itemSprite.SetSprite(itemSpriteName);
	}

	public void SetFBAvatar(string avatarUrl)
	{
		itemSprite.gameObject.SetActive(false);
		imageController.gameObject.SetActive(true);
		imageController.SetImage(avatarUrl);
	}
	public void SetBackgroundAlpha(float alpha) {
		backgroundSprite.Alpha = alpha;
	}

	public void SetInboxMessage(string message) {
		primaryInboxMessage.text = message;
		primaryInboxMessage.Commit();
	}
	
	public void SetSecondaryInboxMessage(string message) {
		
		// Showing a secondary line moves the primary text to the alternate position to make room
		// for it; nothing here moves it back.
		primaryInboxMessage.gameObject.transform.localPosition = specialPrimaryTextPosition.localPosition;
		
		secondaryInboxMessage.gameObject.SetActive(true);
		
		secondaryInboxMessage.text = message;
		secondaryInboxMessage.Commit();
	}

	public void SetSelectedStatus(bool isSelected) {
		if(selectItemController != null) {
			selectItemController.SetSelected(isSelected);
		}
		// selected is set directly here instead of relying on the checkbox's change event.
		selected = isSelected;
	}
}
