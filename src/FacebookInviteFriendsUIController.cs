/*
 * Runs the invite-friends screen. On every enable it builds the reward boxes once from reward
 * data, then either lists non-playing Facebook friends or shows a connect panel. A coroutine
 * spawns friend rows into the scrollable content. Row and select-all events keep a selected count
 * that switches the invite button between enabled and grey sprites. Inviting sends a Facebook
 * request for the selected ids, reports them to the server, credits currency, shows a summary
 * popup and rebuilds the list. Awake caches the localized strings, the checkbox and the button
 * sprite ids that all later steps read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FacebookInviteFriendsUIController : MonoBehaviour {

	/// <summary>
	/// Serializable pairing of a reward type with a metadata Transform. The whole list is passed to
	/// each reward box, which picks the entry matching its reward type.
	/// </summary>
	[System.Serializable]
	public class MetadataCollection {
		[SerializeField] public RewardInfo.RewardItemType rewartItemType;
		[SerializeField] public Transform metadataGroup;
	}

	/// <summary>
	/// Localization keys. Awake resolves each one into the matching string field below.
	/// </summary>
	private const string NOTIFICATION_TITLE_ERROR = "ui_notification_popup_error_title";
	private const string NOTIFICATION_TITLE_SENT_SUCCESS = "ui_friend_invite_reward_result_ok_title";
	private const string NOTIFICATION_MESAGE_INVITES_SUCCESS = "ui_friend_invite_reward_result_ok";
	private const string NOTIFICATION_MESAGE_INVITES_ERROR = "ui_friend_invite_reward_result_error";
	private const string NOTIFICATION_FB_INVITES_TITLE = "ui_fb_invitation_title";
	private const string NOTIFICATION_FB_INVITES_BODY = "ui_fb_invitation_body";
	private const string INVITATION_REWARD_DESCRIPTION = "ui_friend_invite_invitations";
	private const string CONNECT_TO_FACEBOOK_FAILED_TITLE = "ui_connect_to_facebook_failed_title";
	private const string CONNECT_TO_FACEBOOK_FAILED_DESCRIPTION = "ui_connect_to_facebook_failed_description";

	[SerializeField] private tk2dTextMesh titleTextMesh;
	[SerializeField] private tk2dTextMesh selectAllTextMesh;
	[SerializeField] private tk2dUIScrollableArea scrollableArea;
	[SerializeField] private GameObject scrollableAreaContent;
	/// <summary>
	/// If not set already, Awake finds this among selectAllComponent's children and subscribes to
	/// its status change.
	/// </summary>
	private CheckBoxUIController selectAllCheckboxController;
	public GameObject selectAllComponent;
	[SerializeField] private tk2dTextMesh coinsPerInvitationTextMesh;
	[SerializeField] private tk2dSprite itemIconPerOneReferralSprite;
	[SerializeField] private tk2dTextMesh currentInviteCountTextMesh;
	[SerializeField] private ButtonBehaviour inviteButtonController;
	[SerializeField] private tk2dSlicedSprite inviteButtonUp;
	[SerializeField] private tk2dSlicedSprite inviteButtonDown;
	[SerializeField] public GameObject friendItemPrefab;
	[SerializeField] private GameObject connectToFacebookPanelPrefab;
	[SerializeField] private GameObject rewardListContainer;
	/// <summary>
	/// Reward box slots, filled in ascending threshold order through rewardBoxLocation. There must
	/// be at least as many slots as distinct invite thresholds, or indexing throws.
	/// </summary>
	[SerializeField] private RewardContainer[] rewardContainers;
	public GameObject rewardThresholdPrefab;
	[SerializeField] private GameObject inputBlocker;
	[SerializeField] private List<MetadataCollection> metadataCollection = new List<MetadataCollection>();

	private int currentlyInvitedCount;
	/// <summary>
	/// Number of rows selected. Row events add 1 or subtract 1, select-all sets it to all or 0, and
	/// each list rebuild sets it to 0. The invite button is enabled only while it is above 0.
	/// </summary>
	private int selectedFriendsCount = 0;
	/// <summary>
	/// Row i sits at y = 180 - 92·i, so the third row (i = 2) is at -4.
	/// </summary>
	private float itemOffsetY = 180;
	private float itemOffsetZ = -.1f;
	private float itemIncrementalOffset = 92;
	/// <summary>
	/// The content's world y is reset to this value on every list rebuild.
	/// </summary>
	private float listContainerOriginalPositionY = -35;
	/// <summary>
	/// Awake looks these ids up by the three names below.
	/// </summary>
	private int inviteButtonDisableSpriteId;
	private int inviteButtonUpSpriteId;
	private int inviteButtonDownSpriteId;
	private string inviteButtonDisableSpriteName = "BtnGrayBar";
	private string inviteButtonUpSpriteName = "BtnOrange";
	private string inviteButtonDownSpriteName = "BtnOrange";
	private float rewardListOffsetY = -64;
	private GameObject connectToFacebookPanel;

	/// <summary>
	/// Makes reward boxes build only on the first enable, while the friend list refreshes on every
	/// enable.
	/// </summary>
	private bool initialized;
	/// <summary>
	/// Index of the next free reward slot.
	/// </summary>
	private int rewardBoxLocation;

	/// <summary>
	/// Records which sprite set the button shows so UpdateInviteButton swaps only on a change. It
	/// starts true, so the first update with 0 selected turns the button grey.
	/// </summary>
	private bool inviteButtonIsUp = true;
	private string notificationInvitesOkTitle = string.Empty;
	private string notificationInvitesOkMessage = string.Empty;
	private string notificationInvitesErrorTitle = string.Empty;
	private string notificationInvitesErrormessage = string.Empty;
	private string notificationFacebookInvitesTitle = string.Empty;
	private string notificationFacebookInvitesBody = string.Empty;
	private string connectToFacebookFailedTitle = string.Empty;
	private string connectToFacebookFailedDescription = string.Empty;
	private string invitationRewardDescription = string.Empty;
	/// <summary>
	/// Stays "0" until a reward with threshold of 1 or below sets it. Each friend row shows it as
	/// "+value".
	/// </summary>
	private string coinsPerInvitation = "0";

	private void Awake(){
		if (selectAllCheckboxController == null){
			selectAllCheckboxController = selectAllComponent.GetComponentInChildren<CheckBoxUIController>();
		}
		selectAllCheckboxController.OnChangeStatusEvent += OnChangeSelectAllStatus;

		notificationInvitesOkTitle = Singleton<LocalizationManager>.instance.Get (NOTIFICATION_TITLE_SENT_SUCCESS);
		notificationInvitesOkMessage = Singleton<LocalizationManager>.instance.Get (NOTIFICATION_MESAGE_INVITES_SUCCESS);
		notificationInvitesErrorTitle = Singleton<LocalizationManager>.instance.Get (NOTIFICATION_TITLE_ERROR);
		notificationInvitesErrormessage = Singleton<LocalizationManager>.instance.Get (NOTIFICATION_MESAGE_INVITES_ERROR);
		notificationFacebookInvitesTitle = Singleton<LocalizationManager>.instance.Get (NOTIFICATION_FB_INVITES_TITLE);
		notificationFacebookInvitesBody = Singleton<LocalizationManager>.instance.Get (NOTIFICATION_FB_INVITES_BODY);
		connectToFacebookFailedTitle = Singleton<LocalizationManager>.instance.Get (CONNECT_TO_FACEBOOK_FAILED_TITLE);
		connectToFacebookFailedDescription = Singleton<LocalizationManager>.instance.Get (CONNECT_TO_FACEBOOK_FAILED_DESCRIPTION);
		invitationRewardDescription = Singleton<LocalizationManager>.instance.Get (INVITATION_REWARD_DESCRIPTION);

		inviteButtonController.OnReleaseEventNotifier += OnClickInvite;
		// All three names are resolved in the up sprite's collection, and the ids are also applied
		// to inviteButtonDown.
		tk2dSpriteCollectionData collection = inviteButtonUp.Collection;
		inviteButtonUpSpriteId = collection.GetSpriteIdByName (inviteButtonUpSpriteName);
		inviteButtonDownSpriteId = collection.GetSpriteIdByName (inviteButtonDownSpriteName);
		inviteButtonDisableSpriteId = collection.GetSpriteIdByName (inviteButtonDisableSpriteName);
	}

	private void OnEnable () {
		// Reset on each enable, but only the first enable builds boxes, so only that reset is
		// used.
		rewardBoxLocation = 0;
		Initialize();
	}

	private void OnDestroy () {
		// Removes any login handler that ConnectToFacebook added, so SocialManager stops calling
		// into this destroyed screen.
		Singleton<SocialManager>.instance.loginSucess -= ConnectToFacebookCallback;
	}

	private void Initialize () {
		if (!initialized) {
			// Runs before the friend list is built, so coinsPerInvitation is already set when rows
			// show it.
			InitializeReward ();
		}

		if (Singleton<SocialManager>.instance.IsFacebookConnected ()) {
			SetSelectAllEnable (true);
			UpdateFriendList ();
		} else {
			SetSelectAllEnable (false);
			ShowConnectToFacebookButton ();
		}

		// Syncs the button with selectedFriendsCount, which is 0 when the connect panel is shown.
		UpdateInviteButton ();
		initialized = true;
	}

	private void InitializeReward () {
		List<RewardDataModel> allReward = new List<RewardDataModel>();
		AccessBase.Error error = Singleton<DMAccessManager>.instance.GetAll<RewardDataModel>(out allReward);
		// On a data error no reward boxes are built.
		if (error != null) {
			Log.Error ("FacebookInviteFriendsUIController.InitializeReward >>> " + error.description);
			return;
		}
		if (allReward != null) {
			// Groups the invite rewards by threshold in ascending order. For example, thresholds
			// 1, 5, 5 and 10 give keys 1, 5 and 10, with two rewards under 5, and these fill slots
			// 0, 1 and 2.
			SortedDictionary<int, List<RewardDataModel>> invitationRewards = new SortedDictionary<int, List<RewardDataModel>>();
			for (int i = 0; i < allReward.Count; i++) {
				if (allReward[i].rewardType == (int) RewardInfo.RewardCategory.InviteFriends) {
					if(!invitationRewards.ContainsKey(allReward[i].threshold)) {
						List<RewardDataModel> rewardList = new List<RewardDataModel>();
						rewardList.Add(allReward[i]);
						invitationRewards.Add(allReward[i].threshold, rewardList);
					} else {
						invitationRewards[allReward[i].threshold].Add(allReward[i]);
					}
				}
			}
			int index = 0;
			foreach(KeyValuePair<int, List<RewardDataModel>> item in invitationRewards) {
				// Each key of 1 or below also sets the per-invite line. With several such keys,
				// the last one in ascending order wins.
				if (item.Key <= 1) {
					AddRewardPerOneReferral (item.Value);
				}
				AddRewardThreshold (item.Value, index++);
			}

		}
	}

	private void AddRewardPerOneReferral (List<RewardDataModel> rewardThreshold) {
		// Only the first reward of the group is used. Its value string becomes the per-invite
		// amount.
		RewardDataModel reward = rewardThreshold[0];
		coinsPerInvitation = "" + reward.value;
		coinsPerInvitationTextMesh.text = coinsPerInvitation;
		// Currency and energy set a fixed sprite, scale and position. An item uses its item sprite
		// but keeps the current transform. Any other type leaves the icon unchanged.
		switch (reward.objectType) {
			case (int) RewardInfo.RewardItemType.Currency:
				itemIconPerOneReferralSprite.SetSprite ("CurrencyGoldBar");
				itemIconPerOneReferralSprite.scale = new Vector3 (.3f, .3f, 1);
				itemIconPerOneReferralSprite.gameObject.transform.localPosition = new Vector3 (320, -14, -.1f);
				break;
			case (int) RewardInfo.RewardItemType.Energy:
				itemIconPerOneReferralSprite.SetSprite ("CurrencyEnergy");
				itemIconPerOneReferralSprite.scale = new Vector3 (.5f, .5f, 1);
				itemIconPerOneReferralSprite.gameObject.transform.localPosition = new Vector3 (280, -10, -.1f);
				break;
			case (int) RewardInfo.RewardItemType.Item:
				ItemDataModel item = Singleton<DMAccessManager>.instance.GetSingle<ItemDataModel>(reward.objectId);
				if (item != null) {
					itemIconPerOneReferralSprite.SetSprite (item.spriteName);
				}
				break;
		}
	}

	private void AddRewardThreshold (List<RewardDataModel> rewardThreshold, int indexPosition) {
		if (rewardThreshold != null && rewardThreshold.Count > 0) {
			GameObject rewardBoxInstance = Instantiate (rewardThresholdPrefab) as GameObject;
			FacebookInviteFriendsItemRewardUIController rewardBoxController = rewardBoxInstance.GetComponent<FacebookInviteFriendsItemRewardUIController>();
			rewardBoxController.SetMetadataCollection (metadataCollection);
			// Thresholds of 1 or below show blank padding instead of a count.
			if (rewardThreshold[0].threshold <= 1) {
				rewardBoxController.SetRequiredInvitations ("   ");
			} else {
				rewardBoxController.SetRequiredInvitations ("" + rewardThreshold[0].threshold);
			}

			// A value of "0" or any value starting with "0" gives an empty description, which the
			// box ignores. Otherwise a value such as "500" shows as "x500".
			if(rewardThreshold[0].value.StartsWith("0")) {
				rewardBoxController.SetRewardDescription (string.Empty);
			} else {
				rewardBoxController.SetRewardDescription ("x" + rewardThreshold[0].value);
			}
			rewardBoxController.SetItems (rewardThreshold);
			// Parents the box to its slot and places it at the slot's origin.
			rewardBoxInstance.transform.parent = rewardContainers[rewardBoxLocation].transform;
			rewardBoxInstance.transform.localPosition = Vector3.zero;
			rewardBoxLocation++;
		}
	}

	private void OnClickInvite () {
		// With nothing selected the tap does nothing. The ids come from each row's selected flag,
		// not from the count.
		if (selectedFriendsCount > 0) {
			FacebookInviteFriendListItemUIController[] friendListItems = scrollableAreaContent.GetComponentsInChildren<FacebookInviteFriendListItemUIController>();
			List<string> selectedFriends = new List<string>();
			for (int i = 0; i < friendListItems.Length; i++) {
				if (friendListItems[i].selected) {
					selectedFriends.Add (friendListItems[i].id);
				}
			}

			// The server hears about the invites only after Facebook reports success. Cancel and
			// every failure type do nothing here.
			Singleton<SocialManager>.instance.RequestFacebook (notificationFacebookInvitesBody, notificationFacebookInvitesTitle, selectedFriends.ToArray (),
				(SocialManager.SocialDataModel socialDataModel) => {
				switch (socialDataModel.type) {
					case SocialManager.ResponseServerType.Success:
						Singleton<SocialManager>.instance.SendFBInvitedFriendList (selectedFriends, (LitJson.JsonObject json) => {
							// A response with no rewards list skips the popup and the list
							// refresh.
							if (json != null && json.Contains ("rewards")) {
								List<LitJson.JsonObject> rewardArray = json.GetObjectList ("rewards");
								int coinValue = 0;
								List<RewardDataModel> rewards = new List<RewardDataModel>();
								for (int i = 0; i < rewardArray.Count; i++) {
									int objType = rewardArray[i].GetInt ("object_type");
									// Each currency entry is credited right away, but only the
									// last value reaches the popup text. Other types become
									// RewardDataModel entries that are used only for the message.
									if (objType == (int) RewardInfo.RewardItemType.Currency) {
										coinValue = rewardArray[i].GetInt ("value");
										Singleton<UserProfileManager>.instance.UserProfile.AddCurrency (coinValue);
									} else {
										RewardDataModel reward = new RewardDataModel();
										reward.threshold = rewardArray[i].GetInt ("invite_num");
										reward.objectId = rewardArray[i].GetInt ("object_id");
										reward.objectType = objType;
										reward.value = "" + rewardArray[i].GetInt ("value");
										rewards.Add (reward);
									}
								}
								string notificationTitleText = CreateInviteFriendsRewardText (coinValue, rewards);
								PopupManager.ShowPopup (PopupDataModel.Ok (notificationInvitesOkTitle, notificationTitleText));
								// Clears the selection and fetches the friend list again.
								UpdateFriendList ();
							}

						});
						break;
					case SocialManager.ResponseServerType.Cancel:
						break;
					case SocialManager.ResponseServerType.Fail:
					case SocialManager.ResponseServerType.ErrorConnection:
					case SocialManager.ResponseServerType.UserDeniedApp:
						break;
				}
			});
		}
	}

	private string CreateInviteFriendsRewardText(int coinAmount, List<RewardDataModel> rewards) {
		string notificationTitleText = notificationInvitesOkMessage + " " + coinAmount;
		if (rewards.Count > 0) {
			ItemDataModel item = null;
			string value = string.Empty;
			// Appends every reward except the last as ", value name". The loop breaks on the last
			// index, with item and value still holding that reward.
			for (int i = 0; i < rewards.Count; i++) {
				item = Singleton<DMAccessManager>.instance.GetSingle<ItemDataModel>(rewards[i].objectId);
				value = "" + rewards[i].value;
				if (i >= (rewards.Count - 1)) {
					break;
				}
				notificationTitleText += ", " + value + " " + item.name;
			}
			// The last reward always gets " and ". With 50 coins and rewards of 2 and 3 this reads
			// "msg 50, 2 NameA and 3 NameB.", and a single reward gives "msg 50 and 2 NameA.".
			notificationTitleText += " and " + value + " " + item.name;
		}
		notificationTitleText += ".";
		return notificationTitleText;
	}

	private void UpdateInviteCount (int value) {
		currentlyInvitedCount = value;
		if (currentInviteCountTextMesh != null) {
			currentInviteCountTextMesh.text = "" + currentlyInvitedCount;	
			// Commit refreshes the mesh with the new count.
			currentInviteCountTextMesh.Commit ();
		}
	}

	private void UpdateInviteButton () {
		// Changes sprites only on a state change: orange once something is selected, grey when
		// nothing is. OnClickInvite still runs on release either way and checks the count itself.
		if (!inviteButtonIsUp && selectedFriendsCount > 0) {
			inviteButtonUp.SetSprite (inviteButtonUpSpriteId);
			inviteButtonDown.SetSprite (inviteButtonDownSpriteId);
			inviteButtonIsUp = true;
		} else if (inviteButtonIsUp && selectedFriendsCount <= 0) {
			inviteButtonUp.SetSprite (inviteButtonDisableSpriteId);
			inviteButtonDown.SetSprite (inviteButtonDisableSpriteId);
			inviteButtonIsUp = false;
		}
	}

	private void ShowConnectToFacebookButton () {
		// Created once and reused until UpdateFriendList destroys it.
		if (connectToFacebookPanel == null) {
			connectToFacebookPanel = Instantiate (connectToFacebookPanelPrefab) as GameObject;
			connectToFacebookPanel.transform.parent = scrollableAreaContent.transform;
			connectToFacebookPanel.transform.localPosition = new Vector3 (0, 0, -.1f);
			connectToFacebookPanel.name = "ConnectToFacebookButton";

			tk2dTextMesh[] textMeshes = connectToFacebookPanel.GetComponentsInChildren<tk2dTextMesh> (false);
			for (int i = 0; i < textMeshes.Length; i++) {
				// Each text mesh's prefab text is used as a localization key and replaced with its
				// translation.
				textMeshes[i].text = Singleton<LocalizationManager>.instance.Get (textMeshes[i].text);
				textMeshes[i].Commit();
			}

			tk2dUIItem controller = connectToFacebookPanel.GetComponentInChildren<tk2dUIItem>();
			// Releasing the panel's UI item sends the "ConnectToFacebook" message to this object.
			controller.sendMessageTarget = gameObject ;
			controller.SendMessageOnReleaseMethodName = "ConnectToFacebook";
		}
	}

	private void UpdateFriendList () {
		// Removes the connect panel so only friend rows take the content area.
		if (connectToFacebookPanel != null) {
			Destroy (connectToFacebookPanel);
			connectToFacebookPanel = null;
		}
		FacebookInviteFriendListItemUIController[] itemsInList = scrollableAreaContent.GetComponentsInChildren<FacebookInviteFriendListItemUIController>();
		int max = itemsInList.Length;
		for (int i = 0; i < max; i++) {
			// Destroy takes effect at the end of the frame, so these rows still exist during the
			// rest of this call.
			Destroy (itemsInList[i].gameObject);
		}
		// Clearing select-all and the count here keeps them from staying set over a fresh list.
		selectAllCheckboxController.CancelSelection ();
		selectedFriendsCount = 0;
		UpdateInviteButton ();
		Vector3 position = scrollableAreaContent.transform.position;
		// Only y is reset. x and z of the content keep their current world values.
		position.y = listContainerOriginalPositionY;
		scrollableAreaContent.transform.position = position;
		ShowFriendList ();
	}

	private void ShowFriendList () {
		Singleton<SocialManager>.instance.GetNonPlayingFBFriends ((List<ServerUtilities.FBFriendDataModel> friends, int currentlyInvited) => {
			if (friends != null) {
				StartCoroutine (PopulateFriendList (friends));
				// Length is 92 per friend plus 180, so 10 friends give 1100. It is set at once,
				// while rows are still being spawned.
				scrollableArea.ContentLength = itemIncrementalOffset * friends.Count + Mathf.Abs (itemOffsetY);
			}
			// The invite count updates even when the friend list comes back null.
			UpdateInviteCount (currentlyInvited);
		});
	}

	private IEnumerator PopulateFriendList (List<ServerUtilities.FBFriendDataModel> friendList) {
		for (int i = 0; i < friendList.Count; i++) {
			GameObject friendItem = Instantiate (friendItemPrefab) as GameObject;
			friendItem.name = "FriendEntry";
			tk2dSprite sprite = friendItem.GetComponent<tk2dSprite>();
			// Alternates row backgrounds: even indices get alpha 0.9 and odd indices get 0.
			sprite.Alpha = (i + 1) % 2 == 0 ? 0 : 0.9f;
			FacebookInviteFriendListItemUIController listItem = friendItem.GetComponent<FacebookInviteFriendListItemUIController>();
			listItem.OnSelectedStatusChangeEvent += OnFriendItemSelected;
			// The row's reward text uses coinsPerInvitation as it stands when the row is created.
			listItem.SetProperties (friendList[i].id, friendList[i].nickname, "+" + coinsPerInvitation, friendList[i].avatarUrl);
			friendItem.transform.parent = scrollableAreaContent.transform;
			friendItem.transform.localPosition = new Vector3 (0, itemOffsetY - (itemIncrementalOffset * i), itemOffsetZ);
			// Spawns one row per frame. Select-all used mid-way reaches only rows that already
			// exist, and the count is set to that number.
			yield return null;
		}
	}

	private void PopulateDummyLeaderboard () {
		int numLeaderboardItems = 15;
		for (int i = 0; i < numLeaderboardItems; i++) {
			GameObject friendItem = Instantiate (friendItemPrefab) as GameObject;
			tk2dSprite sprite = friendItem.GetComponent<tk2dSprite>();
			sprite.Alpha = (i + 1) % 2 == 0 ? 0 : 0.9f;
			FacebookInviteFriendListItemUIController listItem = friendItem.GetComponent<FacebookInviteFriendListItemUIController>();
			listItem.OnSelectedStatusChangeEvent += OnFriendItemSelected;
			listItem.SetProperties ("100000001", "Nickname", "+" + coinsPerInvitation, "https://avatars.example/100000001.jpg");
			friendItem.transform.parent = scrollableAreaContent.transform;
			friendItem.transform.localPosition = new Vector3 (0, itemOffsetY - (itemIncrementalOffset * i), itemOffsetZ);
		}
		scrollableArea.ContentLength = itemIncrementalOffset * numLeaderboardItems + 30;
	}

	private void SetSelectAllEnable (bool enable) {
		selectAllComponent.SetActive (enable);
	}

	private void OnFriendItemSelected (bool isSelected) {
		// Unselecting any row while select-all is checked clears the checkbox.
		if(selectAllCheckboxController.GetIsChecked () && !isSelected) {
			selectAllCheckboxController.CancelSelection ();
		}
		// Stays correct only if each row sends exactly one event per real change of its selection.
		selectedFriendsCount += isSelected ? 1 : -1;
		UpdateInviteButton ();
	}

	private void OnDismissResultPopupDialog () {
		UpdateFriendList ();	
	}

	private void OnChangeSelectAllStatus (bool isChecked){
		if (scrollableAreaContent != null && scrollableAreaContent != null) {
			FacebookInviteFriendListItemUIController[] friendListItems = scrollableAreaContent.GetComponentsInChildren<FacebookInviteFriendListItemUIController>();
			for(int i = 0; i < friendListItems.Length; i++){
				friendListItems[i].SetSelectedStatus (isChecked);
			}
			// Sets the count rather than adding to it: 12 rows checked gives 12, and unchecked
			// gives 0.
			selectedFriendsCount = isChecked ? friendListItems.Length : 0;
			UpdateInviteButton ();
		}
	}

	/// <summary>
	/// The login handler is added once by the calls made while disconnected; SocialManager drops it
	/// after the login result, and OnDestroy if this screen goes first.
	/// </summary>
	public void ConnectToFacebook () {
		// Does nothing when already connected. The -= before += stops repeated taps from stacking
		// the handler.
		if (!Singleton<SocialManager>.instance.IsFacebookConnected()) {
			Singleton<SocialManager>.instance.loginSucess -= ConnectToFacebookCallback;
			Singleton<SocialManager>.instance.loginSucess += ConnectToFacebookCallback;
			Singleton<SocialManager>.instance.FacebookLogin ();
		}
	}

	private void ConnectToFacebookCallback (SocialManager.ResponseServerType responseServerType) {
		switch (responseServerType) {
			// Success enables select-all and rebuilds the list, which also removes the connect
			// panel.
			case SocialManager.ResponseServerType.Success:
				SetSelectAllEnable (true);
				UpdateFriendList ();
				break;
			// Cancel and denial keep the connect panel with no message.
			case SocialManager.ResponseServerType.Cancel:
			case SocialManager.ResponseServerType.UserDeniedApp:
				break;
			case SocialManager.ResponseServerType.Fail:
			case SocialManager.ResponseServerType.ErrorConnection:
				// Failures show the localized connect-failed popup and leave the panel in place
				// for another try.
				PopupManager.ShowPopup(PopupDataModel.Ok(connectToFacebookFailedTitle, connectToFacebookFailedDescription));
				break;
		}
	}
}
