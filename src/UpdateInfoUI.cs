using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The update notice: RequestUpdateInfo asks the server (GET /api/notice, result {"notices": [{"title",
/// "message"}]}) and shows the first notice in dialog; the close button (OnCloseButton) hides it.
/// </summary>
public class UpdateInfoUI : MonoBehaviour
{
	[SerializeField] private GameObject dialog;
	[SerializeField] private tk2dTextMesh titleText;
	[SerializeField] private tk2dTextMesh messageText;

	public void RequestUpdateInfo()
	{
		Singleton<SessionManager>.instance.GetUpdateNotice(delegate(ServerUtilities.BaseResponse response, JsonObject result) {
			List<JsonObject> notices = result != null ? result.GetObjectList("notices") : null;
			if(response.error != null || notices == null || notices.Count == 0)
			{
				return;
			}
			
			titleText.text = notices[0].GetString("title");
			titleText.Commit();
			messageText.text = notices[0].GetString("message");
			messageText.Commit();
			dialog.SetActive(true);
		});
	}

	private void OnCloseButton()
	{
		dialog.SetActive(false);
	}
}
