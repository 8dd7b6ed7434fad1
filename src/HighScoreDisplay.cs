/*
 * Shows the profile's high score each time the object is enabled; nothing updates it while it
 * stays enabled.
 */
using UnityEngine;

public class HighScoreDisplay : MonoBehaviour {
	[SerializeField]
	private tk2dTextMesh highScoreTextMesh;
	
	private void OnEnable() {
		if(highScoreTextMesh != null) {
			highScoreTextMesh.text = string.Empty + Singleton<UserProfileManager>.instance.UserProfile.HighScore;
			highScoreTextMesh.Commit();
		}
	}
}
