/*
 * A clickable server button that shows a name and, when clicked, passes its URL to the selection
 * controller assigned through SetValues.
 */
using UnityEngine;

public class ServerButtonBehavior : MonoBehaviour {

	public TextMesh text;
	
	[HideInInspector]
	public ServersSelectionPopUpController serverSelectionController;
	[HideInInspector]
	public string ButtonName = string.Empty;
	[HideInInspector]
	public string ButtonUrl = string.Empty;

    public void SetValues(string name, string url, ServersSelectionPopUpController sc)
    {
        ButtonName = name;
        text.text = name;
        ButtonUrl = url;
        serverSelectionController = sc;
    }

	/// <summary>
	/// Depends on SetValues having run first, since serverSelectionController is null until then.
	/// </summary>
	void OnMouseDown () {
		serverSelectionController.GoToUrl(ButtonUrl);
    }
}
