/*
 * Debug overlay that draws two text field and button pairs around the object's screen position,
 * and sends each text through a SessionManager echo call. Each call's JSON reply is shown in that
 * pair's label.
 */
using UnityEngine;

public class EchoTestGUI : MonoBehaviour {

	/// <summary>
	/// Shared by both buttons, so only one echo request is in flight at a time; the response
	/// callback clears it.
	/// </summary>
	private bool performingEcho = false;
	private string echoString = string.Empty;
	private string echoOutput = string.Empty;

    private string echoString2 = string.Empty;
    private string echoOutput2 = string.Empty;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnGUI () {
		GUI.color = new Color(1f, 1f, 1f, 1f);
		var screenPos = tk2dCamera.Instance.camera.WorldToScreenPoint(transform.position);
		var size = new Vector2(100, 100);
		// Screen coordinates start at the bottom-left, but GUI coordinates start at the top-left,
		// so y is flipped.
		screenPos.y = Screen.height - screenPos.y;
		// A 200x200 area centred on the object; at screenPos (500,300) it spans x 400..600 and y
		// 200..400.
		GUILayout.BeginArea (Rect.MinMaxRect (screenPos.x - size.x, screenPos.y - size.y, screenPos.x + size.x, screenPos.y + size.y));
		echoString = GUILayout.TextField (echoString);

		if (GUILayout.Button ("Echo") && !performingEcho) {
			performingEcho = true;
			SessionManager.instance.EchoTest (echoString, (response, json) => {
				print ("Got Response: " + response + "\n and JSON: " + json.ToString());
				echoOutput = json.ToString();
				performingEcho = false;
			});
		}

        GUILayout.Label (echoOutput);
        GUILayout.EndArea ();
        
        // The same-sized area moved 200 pixels left and 200 up; for the example above it spans x
        // 200..400 and y 0..200.
        GUILayout.BeginArea (Rect.MinMaxRect (screenPos.x - size.x-200, screenPos.y - size.y-200, screenPos.x + size.x-200, screenPos.y + size.y-200));

        echoString2 = GUILayout.TextField (echoString2);
        
        if (GUILayout.Button ("Echo2") && !performingEcho) {
            performingEcho = true;
            SessionManager.instance.EchoTestJson (echoString2, (response, json) => {
                print ("Got Response: " + response + "\n and JSON: " + json.ToString());
                echoOutput2 = json.ToString();
                performingEcho = false;
            });
        }
		
		GUILayout.Label (echoOutput2);
		GUILayout.EndArea ();
	}
}
