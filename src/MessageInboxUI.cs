/*
 * Runs the reward inbox screen: it lists pending reward messages from InboxManager, lets the
 * player select them and claims the selected ones from the server. Awake caches the localized
 * format strings. OnEnable subscribes to the checkboxes and the receive button, asks InboxManager
 * to refresh and starts UpdateUserInboxMessages, which clears old rows, waits for the refresh and
 * has PopulateInbox build one row per message. Claiming splits the selected messages by reward
 * object type into up to two server requests. Each response updates the user profile where needed
 * and rebuilds the list, and selectedItemsCount is shared by the row events, select-all and the
 * receive button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class MessageInboxUI : MonoBehaviour {
	/// <summary>
	/// These are keys read from the claim response; each key present updates the matching part of
	/// the profile.
	/// </summary>
	private const string ITEMS_KEY = "items";
	private const string MOUNTS_KEY = "mounts";
	private const string CREATURES_KEY = "creatures";
	private const string COINS_KEY = "coin";
	private const string ENERGY_KEY = "energy";

	/// <summary>
	/// Key read from the ASC claim response for the redeemed amount.
	/// </summary>
	private const string GIFT_CODE_AMOUNT_REDEEMED = "amount";
	private const string GIFT_CODE_BALANCE = "balance";

	private const string MAX_ENTRIES_TEXT_LOC_KEY = "ui_inbox_max_entries"; 
	/// <summary>
	/// Key of the constant whose value fills the max-entries text.
	/// </summary>
	private const string MAX_ENTRIES_CONST_KEY = "max_inbox_rewards";

	[SerializeField]
	private tk2dUIScrollableArea scrollableArea;
	
	[SerializeField]
	private GameObject scrollableAreaContent;
	
	[SerializeField]
	private tk2dTextMesh emptyInboxMessageTextMesh;

	[SerializeField]
	private Transform messagePrefab;

	[SerializeField]
	private tk2dTextMesh maxInboxEntriesTextMesh;
	
	[SerializeField]
	private CheckBoxUIController selectAllCheckboxController;
	
	[SerializeField]
	private ButtonBehaviour receiveButtonController;

	/* INPUT BLOCKER FIELDS */
	[SerializeField]
	private GameObject inputBlocker;
	
	/* LAYOUT FIELDS */
	private Vector3 itemPositionOffset = new Vector3(-16.0f, 150.0f, -0.1f);
	/// <summary>
	/// Row i sits at y 150 - 104*i relative to the content.
	/// </summary>
	private float itemIncrementalOffset = 104.0f;
	
	/// <summary>
	/// Number of selected rows; OnInboxItemSelected and OnChangeSelectAllStatus change it and
	/// OnReceiveItems checks it.
	/// </summary>
	private int selectedItemsCount;
	/// <summary>
	/// Set while UpdateUserInboxMessages runs, so a second rebuild started meanwhile exits at once.
	/// </summary>
	private bool updating;
	
	/* FORMAT STRING TRANSLATIONS */
	private string friendInviteMsgFormat;
	private string giftMsgFormat;
	private string facebookLoginMsgFormat;
	private string disclaimerMsgMountFormat;
	private string disclaimerMsgCreatureFormat;
	private string defaultEmptyInboxMessage;

	private void Awake() {
		// Awake runs before the first OnEnable, so the format strings exist before any row is
		// built.
		LocalizeText();
	}
	
	private void OnEnable() {
		selectAllCheckboxController.OnChangeStatusEvent += OnChangeSelectAllStatus;
		receiveButtonController.OnReleaseEventNotifier += OnReceiveItems;
		Singleton<InboxManager>.instance.onRewardsUpdated += OnInboxUpdated;
		
		// The refresh is requested before the rebuild coroutine starts, so the coroutine can wait
		// for it.
		Singleton<InboxManager>.instance.UpdateInbox();
		AnalyticsSender.AccessInbox(Singleton<InboxManager>.instance.GetMessagesCount());
		StartCoroutine(UpdateUserInboxMessages());
	}

	private void OnDisable() {
		selectAllCheckboxController.OnChangeStatusEvent -= OnChangeSelectAllStatus;
		receiveButtonController.OnReleaseEventNotifier -= OnReceiveItems;
		Singleton<InboxManager>.instance.onRewardsUpdated -= OnInboxUpdated;
		// The screen closes by deactivating its object, which stops the rebuild coroutine; the next
		// OnEnable starts a new one.
		updating = false;
	}

	private IEnumerator UpdateUserInboxMessages() {
		if(updating)
			yield break;
		
		updating = true;
		// Old rows are destroyed before the wait, so stale messages never show next to the
		// searching text.
		MessageInboxUIItemHandler[] oldEntries = scrollableAreaContent.GetComponentsInChildren<MessageInboxUIItemHandler>();
		for(int i = 0; i < oldEntries.Length; ++i) {
			Destroy(oldEntries[i].gameObject);
		}

		selectAllCheckboxController.CancelSelection();
		
		emptyInboxMessageTextMesh.gameObject.SetActive(true);
		emptyInboxMessageTextMesh.text = Singleton<LocalizationManager>.instance.Get("ui_inbox_searching_messages");
		
		// Polls once per frame until InboxManager reports it is done.
		while(Singleton<InboxManager>.instance.IsUpdating()) {
			yield return 0;
		}
		
		List<JsonObject> rewardList = Singleton<InboxManager>.instance.GetMessages();
		
		if(rewardList != null && rewardList.Count > 0) {
			emptyInboxMessageTextMesh.gameObject.SetActive(false);
			// Rows are built in a separate coroutine, so updating is cleared below while rows may
			// still be appearing.
			StartCoroutine(PopulateInbox(rewardList));
		}
		else
		{
			emptyInboxMessageTextMesh.text = defaultEmptyInboxMessage;
		}
		updating = false;
	}
	
	private IEnumerator PopulateInbox(List<JsonObject> messages) {
		for(int i = 0; i < messages.Count; ++i) {
			// Each message's reward_id selects a reward row, and that reward's objectId is then
			// tried as an item id.
			RewardDataModel reward = Singleton<DMAccessManager>.instance.GetSingle<RewardDataModel>("" + messages[i].GetInt("reward_id"));
			
			ItemDataModel item = Singleton<DMAccessManager>.instance.GetSingle<ItemDataModel>(reward.objectId);
			
			string defaultRewardName = string.Empty;
			string defaultSpriteName = string.Empty;
			
			// When there is no item row, the name and sprite come from the reward's object type.
			// Diamonds get a sprite but no name, and unlisted types use the reward's own
			// description key.
			if(item == null)
			{
				switch(reward.objectType)
				{
				// creature
				case 5:
					CreatureDataModel rewardCreature = Singleton<DMAccessManager>.instance.GetSingle<CreatureDataModel>(reward.objectId);
					if(rewardCreature != null)
					{
						defaultRewardName = Singleton<LocalizationManager>.instance.Get(rewardCreature.keyName);
					}
					else
					{
						Log.Error("Can't set reward name due to unknown creature: " + reward.objectId);
					}
					defaultSpriteName = "BtnIconPet";
					break;
				// unlock-mount
				case 2:
					defaultRewardName = Singleton<LocalizationManager>.instance.Get("metadata_reward_name5");
					defaultSpriteName = "BtnIconMount";
					break;
				// coins
				case 7:
					defaultRewardName = Singleton<LocalizationManager>.instance.Get("metadata_reward_name6");
					defaultSpriteName = "CurrencyGoldBar";
					break;
				// energy
				case 9:
					defaultRewardName = Singleton<LocalizationManager>.instance.Get("metadata_reward_name1");
					defaultSpriteName = "CurrencyEnergy";
					break;
				// diamonds
				case 8:
					defaultSpriteName = "DiamondIcon";
					break;
				default:
					defaultRewardName = Singleton<LocalizationManager>.instance.Get(reward.keyDescription);
					break;
				}
			}
			else
			{
				defaultRewardName = Singleton<LocalizationManager>.instance.Get(item.keyName);
				defaultSpriteName = item.spriteName;
			}
			
			GameObject inboxItem = Instantiate(messagePrefab.gameObject) as GameObject;
			inboxItem.name = "InboxEntry";
			MessageInboxUIItemHandler itemHandler = inboxItem.GetComponent<MessageInboxUIItemHandler>();
			itemHandler.messageId = "" + messages[i].GetInt("id");
			// Rows alternate in opacity: i=0 gives (1)%2=1 and alpha 0.9, while i=1 gives alpha
			// 0.0.
			itemHandler.SetBackgroundAlpha((i+1) % 2 == 0 ? 0.0f : 0.9f);
			
			string rewardAmount = reward.value;
			string messageInbox = string.Empty;
			// The reward type picks the message format and the icon. Type 1 shows an avatar from
			// the message's url instead of a sprite, and unlisted types leave the message empty.
			switch(reward.rewardType) {
				case 2:
					
					string rewardMilestone = messages[i].GetString("origin");
					
					itemHandler.SetItemSprite(defaultSpriteName);
					
					messageInbox = GetGiftMessage(rewardMilestone, rewardAmount, defaultRewardName);
					string[] entries;
					// Gifts that unlock a mount or a pet also get a disclaimer line built from the
					// reward name and equivalentValue.
					switch(reward.objectType)
					{
						case 2: // unlock-mount
							entries = new string[]{defaultRewardName, "" + reward.equivalentValue};
							itemHandler.SetSecondaryInboxMessage(string.Format(disclaimerMsgMountFormat, entries));
							break;
						case 5: // unlock-pet
							entries = new string[]{defaultRewardName, "" + reward.equivalentValue};
							itemHandler.SetSecondaryInboxMessage(string.Format(disclaimerMsgCreatureFormat, entries));
							break;
					}
					break;
				case 4:
					messageInbox = Singleton<LocalizationManager>.instance.Get(reward.keyDescription);
					itemHandler.SetItemSprite(defaultSpriteName);
					break;
				case 1:
					
					string fbUsername = messages[i].GetString("origin");
					string avatarUrl = messages[i].GetString("url");
					
					itemHandler.SetFBAvatar(avatarUrl);
					
					messageInbox = GetFriendInviteMessage(fbUsername, rewardAmount, defaultRewardName);
					break;
				case 3:
					
					string issueDescription = messages[i].GetString("origin");
					
					itemHandler.SetItemSprite(defaultSpriteName);

					messageInbox = GetFacebookLoginMessage(issueDescription, rewardAmount, defaultRewardName);
					break;
				case 5:
				case 6:
					messageInbox = Singleton<LocalizationManager>.instance.Get(reward.keyDescription);
					itemHandler.SetItemSprite(defaultSpriteName);
					break;
				default:
					Log.Warning("MessageInboxUI.PopulateInbox > Reward type not supported: " + reward.rewardType);
					break;
			}
			
			itemHandler.SetInboxMessage(messageInbox);
			itemHandler.OnSelectedStatusChangeEvent += OnInboxItemSelected;
			
			inboxItem.transform.parent = scrollableAreaContent.transform;
			Vector3 itemPosition = itemPositionOffset;
			// For example, i=2 puts a row at y 150 - 208 = -58.
			itemPosition.y -= itemIncrementalOffset * i;
			inboxItem.transform.localPosition = itemPosition;
			inboxItem.transform.localScale = Vector3.one;
			// Only one row is built per frame.
			yield return null;
		}
		
		// For example, three messages give 104*3 + 150 = 462.
		scrollableArea.ContentLength = itemIncrementalOffset * messages.Count + Mathf.Abs(itemPositionOffset.y);
	}
	
	/// <summary>
	/// Looks the reward up again by id and reports its fields; if the id is missing, it only logs a
	/// warning.
	/// </summary>
	private void SendReceiveItemAnalytics(string rewardId)
	{
		RewardDataModel reward = Singleton<DMAccessManager>.instance.GetSingle<RewardDataModel>(rewardId);
		
		if(reward != null)
		{
			AnalyticsSender.AccessReward(reward.id, 
						  	     reward.rewardType,
							     reward.objectType,
						 		 reward.objectId,
						 		 reward.value,
						         reward.equivalentValue,
						         0
						 		);
		}
		else
		{
			Log.Warning("MessageInboxUI.SendReceiveItemAnalytics >>> Couldn't find RewardDataModel for id: " + rewardId);
		}
	}

	private void OnReceiveItems() {
		if(selectedItemsCount <= 0) {
			return;
		} 
		
		List<RewardDataModel> rewardTable;
		Singleton<DMAccessManager>.instance.GetAll<RewardDataModel>(out rewardTable);
		
		MessageInboxUIItemHandler[] entries = scrollableAreaContent.GetComponentsInChildren<MessageInboxUIItemHandler>();
		
		List<object> mailRewardIds = new List<object>();
		List<object> ascRewardIds = new List<object>();
		
		for(int i = 0; i < entries.Length; ++i) {
			if(entries[i].selected) {
				
				// Each selected row's message id is mapped back to its reward id to find the
				// reward's object type.
				string rewardId = Singleton<InboxManager>.instance.GetRewardIdFromMessageId(entries[i].messageId);
				
				int objectType = GetObjectTypeFromRewardId(rewardTable, rewardId);
				
				// Object type 8 (diamonds in PopulateInbox's fallback) goes to the ASC request.
				// Every other type goes to the mail request, including ids not found in the table,
				// which return -1.
				if(objectType == 8)
				{
					// Ids are sent as integers; messageId was written from an integer field in
					// PopulateInbox.
					ascRewardIds.Add( int.Parse(entries[i].messageId) );
				}
				else
				{
					mailRewardIds.Add ( int.Parse(entries[i].messageId) );
				}
				
				// Analytics are sent for each selected row as the claim is built, before any
				// server reply arrives.
				SendReceiveItemAnalytics(rewardId);
			}
		}
		
		if (mailRewardIds.Count > 0)
		{
			SendRewardsToServer(mailRewardIds);
		}
		
		if (ascRewardIds.Count > 0)
		{
			SendASCRewardsToServer(ascRewardIds);
		}
	}
	
	/// <summary>
	/// Linear search that returns the first row with this id, or null if none matches.
	/// </summary>
	private RewardDataModel GetRewardFromRewardId(List<RewardDataModel> rewardTable, string id)
	{
		RewardDataModel rewardDM = null;
		
		for(int i = 0; i < rewardTable.Count; ++i) 
		{
			if(rewardTable[i].id == id)
			{
				rewardDM = rewardTable[i];
				break;
			}
		}
		
		return rewardDM;
	}

	/// <summary>
	/// Returns -1 when the id is not in the table.
	/// </summary>
	private int GetRewardTypeFromRewardId(List<RewardDataModel> rewardTable, string id)
	{
		int rewardType = -1;

		RewardDataModel rewardDM = GetRewardFromRewardId(rewardTable, id);
		
		if(rewardDM != null)
		{
			rewardType = rewardDM.rewardType;
		}
		
		return rewardType;
	}
	
	private int GetObjectTypeFromRewardId(List<RewardDataModel> rewardTable, string id)
	{
		int objectType = -1;

		RewardDataModel rewardDM = GetRewardFromRewardId(rewardTable, id);
		
		if(rewardDM != null)
		{
			objectType = rewardDM.objectType;
		}
		
		return objectType;
	}
	

	/// <summary>
	/// Posts the message ids under rewardIds; a null reply changes nothing and leaves the list as
	/// it is.
	/// </summary>
	private void SendRewardsToServer(List<object> rewardIds) {
		JsonObject request = new JsonObject();
		request.SetList("rewardIds", rewardIds.ToArray());
		
		Singleton<SessionManager>.instance.SendReceivedItems(request, (resp, json) => {
			if(json != null) {
				UserProfile user = Singleton<UserProfileManager>.instance.UserProfile;
				
				if(json.Contains(COINS_KEY)) {
					int diffCoins = json.GetInt(COINS_KEY);
					// The reply's coin value is taken as the new total and only the gain is added.
					// A reply of 150 against 100 held adds 50, and a reply below the held amount
					// adds 0.
					user.AddCurrency(System.Math.Max(0, diffCoins - user.CurrencyCount));
				}
				
				if(json.Contains(ITEMS_KEY)) {
					// The item, mount and pet lists are replaced outright by the server's lists.
					user.SetItemJSON(json.GetObjectList(ITEMS_KEY));
				}
				
				if(json.Contains(MOUNTS_KEY)) {
					user.SetMountJSON(json.GetObjectList(MOUNTS_KEY));
				}
				
				if(json.Contains(CREATURES_KEY)) {
					user.SetPetJSON(json.GetObjectList(CREATURES_KEY));
					// Only pet changes raise the shop success action, and they pass an empty
					// object id, so listeners that compare ids react only to an empty id.
					if(ShopManager.PurchaseRequestSuccessAction != null) {
						ShopManager.PurchaseRequestSuccessAction(string.Empty);
					}
				}
				
				if(json.Contains(ENERGY_KEY)) {
					// Energy in the reply is added as a gain, unlike coins, which are treated as a
					// total.
					user.AddEnergy(json.GetInt(ENERGY_KEY));
				}
				
				//also update time, since inbox messages may be added at any time
				Singleton<InboxManager>.instance.UpdateInbox();
				
				// The rebuild shows the inbox without the messages that were just claimed.
				StartCoroutine(UpdateUserInboxMessages());
			}
		});
	}
	
	private void SendASCRewardsToServer(List<object> rewardIds) {
		JsonObject request = new JsonObject();
		request.SetList("rewardIds", rewardIds.ToArray());
		
		Singleton<SessionManager>.instance.SendASCReceivedItems(request, (resp, json) => {
			if(json != null) {
				
				// amount
				int redeemedAmount = json.GetIntOrDefault(GIFT_CODE_AMOUNT_REDEEMED, 0);
				
				if(redeemedAmount <= 0)
				{
					Log.Error("[INBOX] Didn't get a gift amount from the server...");
				}
				
				//also update time, since inbox messages may be added at any time
				Singleton<InboxManager>.instance.UpdateInbox();
				
				StartCoroutine(UpdateUserInboxMessages());
			}
		});
	}
	
	private void OnInboxItemSelected(bool isSelected) {
		// Unticking one row while select-all is on clears the select-all box, so it no longer
		// shows every row as selected.
		if(selectAllCheckboxController.GetIsChecked() && isSelected == false) {
			selectAllCheckboxController.CancelSelection();
		}
		
		// Each row event moves the count by exactly one.
		selectedItemsCount += isSelected ? 1 : -1;
	}
	
	private void OnChangeSelectAllStatus(bool isChecked) {
		if(scrollableAreaContent != null) {
			MessageInboxUIItemHandler[] items = scrollableAreaContent.GetComponentsInChildren<MessageInboxUIItemHandler>();
			for(int i = 0; i < items.Length; ++i) {
				items[i].SetSelectedStatus(isChecked);
			}
			// The count jumps to the number of rows or to zero, separately from the per-row
			// events.
			selectedItemsCount = isChecked ? items.Length : 0;
		}
	}

	private void OnInboxUpdated(){
	}

	// STRING FORMATS
	public string GetGiftMessage(string rewardMilestone, string rewardAmount, string rewardType) {
		// The format's placeholders are {0} milestone, {1} amount and {2} reward name.
		string[] entries = new string[]{rewardMilestone, rewardAmount, rewardType};
		return string.Format(giftMsgFormat, entries);
	}
	
	public string GetFriendInviteMessage(string fbUsername, string rewardAmount, string rewardType) {
		// The format's placeholders are {0} user name, {1} amount and {2} reward name.
		string[] entries = new string[]{fbUsername, rewardAmount, rewardType};
		return string.Format(friendInviteMsgFormat, entries);
	}

	public string GetFacebookLoginMessage(string issueDescription, string rewardAmount, string rewardType) {
		// Only the amount and the reward name fill this format, as {0} and {1}.
		string[] entries = new string[]{rewardAmount, rewardType};
		return string.Format(facebookLoginMsgFormat, entries);
	}
	
	private ConstantDataModel GetConstantDataModelByKey(string key){
		ConstantDataModel constantDataModel = null;
		List<ConstantDataModel> constantList;
		// Loads all constants and searches them in order; a missing key logs an error and returns
		// null.
		Singleton<DMAccessManager>.instance.GetAll<ConstantDataModel>(out constantList);
		
		foreach(ConstantDataModel c in constantList){
			if(c.key == key){
				constantDataModel = c;
				break;
			}
		}
		
		if(constantDataModel == null){
			Log.Error ("Couldn't find constant with key: " + key);
		}
		
		return constantDataModel;
		
	}
	
	private void LocalizeText(){
		// Get max inbox entries
		ConstantDataModel maxInboxEntries = GetConstantDataModelByKey(MAX_ENTRIES_CONST_KEY);
		
		// Get constant value
		string inboxMaxEntriesFormat = Singleton<LocalizationManager>.instance.Get(MAX_ENTRIES_TEXT_LOC_KEY);
		string maxNumberOfInboxMessages = maxInboxEntries.value;
		string[] entries = new string[]{maxNumberOfInboxMessages};
		// The constant's value fills {0} of the max-entries text.
		inboxMaxEntriesFormat = string.Format(inboxMaxEntriesFormat, entries);
		
		maxInboxEntriesTextMesh.text = inboxMaxEntriesFormat;
		maxInboxEntriesTextMesh.Commit();
		
		// String format for texts
		friendInviteMsgFormat = Singleton<LocalizationManager>.instance.Get("ui_inbox_msg_format_friend_invite_reward");
		giftMsgFormat = Singleton<LocalizationManager>.instance.Get("ui_inbox_msg_format_gift_reward");
		facebookLoginMsgFormat = Singleton<LocalizationManager>.instance.Get("ui_inbox_msg_format_fb_login_reward");

		disclaimerMsgMountFormat = Singleton<LocalizationManager>.instance.Get("ui_inbox_msg_format_disclaimer_text_mount");
		disclaimerMsgCreatureFormat = Singleton<LocalizationManager>.instance.Get("ui_inbox_msg_format_disclaimer_text_creature");
		
		// Empty message
		defaultEmptyInboxMessage = Singleton<LocalizationManager>.instance.Get("ui_inbox_no_messages");
	}
}
