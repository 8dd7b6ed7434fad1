/*
 * Shows a badge with the inbox message count. It refreshes on enable and whenever InboxManager
 * raises onRewardsUpdated, and it drops that subscription on disable.
 */
using UnityEngine;

public class InboxIndicatorUI : MonoBehaviour {
	[SerializeField]
	private tk2dSprite indicatorBackgroudSprite;
	
	[SerializeField]
	private tk2dTextMesh indicatorTextMesh;
	
	private void OnEnable() {
		Singleton<InboxManager>.instance.onRewardsUpdated += OnInboxUpdated;
		UpdateUI();
	}
	
	private void OnDisable(){
		Singleton<InboxManager>.instance.onRewardsUpdated -= OnInboxUpdated;
	}

	private void UpdateUI() {
		int numMessages = Singleton<InboxManager>.instance.GetMessagesCount();
		// At zero messages the background is hidden, but the text is still set to "0".
		indicatorBackgroudSprite.gameObject.SetActive(numMessages > 0);
		indicatorTextMesh.text = "" + numMessages;
	}
	
	private void OnInboxUpdated() {
		UpdateUI();
	}
}
