/*
 * Shows an error dialog with a title, a message and an icon, and forwards its okay and cancel
 * actions to delegates that the caller assigns through OkayCallback and CancelCallback.
 */
using UnityEngine;

public class ErrorDialogController : MonoBehaviour
{
	public tk2dTextMesh titleText;
	public tk2dTextMesh messageText;
	public tk2dBaseSprite iconSprite;
	
	private System.Action okayCallback;
	private System.Action cancelCallback;
		
	public string Title
	{
		get { return titleText.text; }
		set { titleText.text = value; }
	}
	
	public string Message
	{
		get { return messageText.text; }
		set { messageText.text = value; }
	}
	
	public System.Action OkayCallback
	{
		get { return okayCallback; }
		set { okayCallback = value; }
	}

	public System.Action CancelCallback
	{
		get { return cancelCallback; }
		set { cancelCallback = value; }
	}
	
	/// <summary>
	/// Both handlers check for null first, so pressing a button on a dialog with no callback
	/// assigned does nothing.
	/// </summary>
	private void Okay()
	{
		if (okayCallback != null)
			okayCallback();
	}
	
	private void Cancel()
	{
		if (cancelCallback != null)
			cancelCallback();
	}
}
