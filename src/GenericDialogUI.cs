using UnityEngine;

/// <summary>
/// Custom UI dialog used to display messages and/or errors
/// </summary>
public class GenericDialogUI : MonoBehaviour {
	[SerializeField] tk2dTextMesh textMesh;
	[SerializeField] tk2dUIItem okButton;

	#region MonoBehaviour functions
	private void Awake () {
		// Starts hidden, so callers must activate the GameObject to show it. If the object is
		// inactive in the scene, Awake runs on the first SetActive(true) and hides it again.
		this.gameObject.SetActive(false);
	}
	#endregion

	#region Public functions
	/// <summary>
	/// Initializes the dialog.
	/// </summary>
	/// <param name="instigator">GameObject which instigated the generic dialog (the one with the sendMessage)</param>
	/// <param name="onClick">Name of the function.</param>
	/// <param name="dialogText">Text to show on the dialog.</param>
	public void InitDialog (GameObject instigator, string onClick, string dialogText) {
		if (okButton) {
			// Only the click name is set here. Down, up and release names keep their earlier
			// values and now go to this instigator.
			okButton.sendMessageTarget = instigator;
			okButton.SendMessageOnClickMethodName = onClick;
		}

		if (textMesh != null) {
			textMesh.text = dialogText;
			// tk2d does not show a text change until Commit rebuilds the mesh.
			textMesh.Commit();
		}
	}

	/// <summary>
	/// Sets the dialog text.
	/// </summary>
	/// <param name="dialogText">Dialog text.</param>
	public void SetDialogText (string dialogText) {
		if (textMesh != null) {
			textMesh.text = dialogText;
			textMesh.Commit();
		}
	}

	/// <summary>
	/// Sets the message in the OK button. This will call the function on the target specified
	/// when clicking the OK button.
	/// </summary>
	/// <param name="target">Target GameObject.</param>
	/// <param name="message">Message/function name to be called when clicking the OK button.</param>
	/// <param name="eventType">Event type.</param>
	public void SetOkButtonMessage (GameObject target, string message, ButtonBehaviour.MESSAGE_TYPE eventType) {
		// okButton must be assigned, since there is no null check here. The single target is
		// shared by every event name, so names set earlier also go to it.
		okButton.sendMessageTarget = target;

		switch (eventType) {
			case ButtonBehaviour.MESSAGE_TYPE.ON_DOWN:
				okButton.SendMessageOnDownMethodName = message;
				break;
			case ButtonBehaviour.MESSAGE_TYPE.ON_UP:
				okButton.SendMessageOnUpMethodName = message;
				break;
			case ButtonBehaviour.MESSAGE_TYPE.ON_CLICK:
				okButton.SendMessageOnClickMethodName = message;
				break;
			case ButtonBehaviour.MESSAGE_TYPE.ON_RELEASE:
				okButton.SendMessageOnReleaseMethodName = message;
				break;
			default:
				okButton.SendMessage(message);
				break;
		}
	}

	/// <summary>
	/// Removes the message in the OK button. This will no longer call the function specified.
	/// </summary>
	/// <param name="eventType">Event type.</param>
	public void RemoveOkButtonMessage (ButtonBehaviour.MESSAGE_TYPE eventType) {
		// Clearing the shared target stops every event type, not only the one whose name is
		// cleared below.
		okButton.sendMessageTarget = null;

		switch (eventType) {
			case ButtonBehaviour.MESSAGE_TYPE.ON_DOWN:
				okButton.SendMessageOnDownMethodName = null;
				break;
			case ButtonBehaviour.MESSAGE_TYPE.ON_UP:
				okButton.SendMessageOnUpMethodName = null;
				break;
			case ButtonBehaviour.MESSAGE_TYPE.ON_CLICK:
				okButton.SendMessageOnClickMethodName = null;
				break;
			case ButtonBehaviour.MESSAGE_TYPE.ON_RELEASE:
				okButton.SendMessageOnReleaseMethodName = null;
				break;
			default:
				okButton.SendMessage(null);
				break;
		}
	}
	#endregion

}
