/*
 * Shows a Facebook friends ranking in a scrollable tk2d area, or a connect panel when the player
 * has no Facebook session. Each time openRankingButton raises OnEnableNotifier, Initialize picks
 * one of the two views. The connect panel's button sends a message to AttemptFacebookConnection,
 * which either logs in through SocialManager, whose result reaches ConnectToFacebookCallback, or
 * links or upgrades the account. Every success path ends in ShowLeaderBoard, which clears old
 * rows, asks SocialManager for the ranking and adds one row per friend over successive frames.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static ServerUtilities;
using IxdalorTools;

public class FacebookLeaderBoardUI : MonoBehaviour
{
	private const string NOTIFICATION_TITLE_ERROR = "ui_notification_popup_error_title";
	public tk2dUIScrollableArea scrollableArea;
	public GameObject boardItemContainer;
	
	[SerializeField]
	private GameObject connectToFacebookPanelPrefab;

	private GameObject connectToFacebookPanel;

	public GameObject friendItemPrefab;

	[SerializeField]
	public ObjectObserver openRankingButton;

	/// <summary>
	/// Row i sits at local y = 130 - 105*i, so rows 0, 1 and 2 land at 130, 25 and -80. The scroll
	/// length is 105 per row plus 5.
	/// </summary>
	private float itemOffsetY = 130.0f;
	private float itemOffsetZ = -0.1000061f;
	private float itemIncrementalOffset = 105.0f;
	
	[SerializeField]
	private GameObject upgradeAccountPopup;

	private string notificationErrorTitle = string.Empty;

	// Counts the ranking requests, so that only the latest one's answer builds the board.
	private int rankingRequest;

	private void Awake()
    {
		// Initialize runs on every notice, not just the first, so the view is chosen again each
		// time the observer fires.
		openRankingButton.OnEnableNotifier   += Initialize;
    }

	private void OnDestroy()
	{
		// Both handlers are removed so that neither the observer nor SocialManager calls into this
		// destroyed component.
		openRankingButton.OnEnableNotifier   -= Initialize;
		Singleton<SocialManager>.instance.loginSucess -= this.ConnectToFacebookCallback;
	}

    private void Initialize()
	{
		// Load popup texts
		notificationErrorTitle = LocalizationManager.instance.Get(NOTIFICATION_TITLE_ERROR);

        if(Singleton<SocialManager>.instance.IsFacebookConnected())
        {
   			ShowLeaderBoard();
        }
        else
        {
            ShowFindFriendsButton();
        }
    }

	private void ShowLeaderBoard()
	{
		// Stops a board still being built, so that its rows are all cleared below.
		StopAllCoroutines();
		if(connectToFacebookPanel != null)
		{
			Destroy(connectToFacebookPanel);
			connectToFacebookPanel = null;
		}
		
		// Rows are found by the name PopulateLeaderboard gives them, and other children of the
		// container are left alone.
		Transform[] friendsListTransform = boardItemContainer.GetComponentsInChildren<Transform>();
		
		for(int i = 0; i < friendsListTransform.Length; i++)
		{
			if(friendsListTransform[i].name == "FriendEntry")
			{
				// Destroy only takes effect at the end of the frame, so unparenting removes the
				// row from the container at once, before new rows are added.
				friendsListTransform[i].parent = null;
				Destroy(friendsListTransform[i].gameObject);
			}
		}
		
		// The panel and old rows are cleared before the request and an earlier request's answer is
		// dropped, so a repeat call rebuilds the list instead of stacking rows on top of the old ones.
		int request = ++rankingRequest;
		Singleton<SocialManager>.instance.GetFacebookRankingList(0, (friends, errorMessage) =>
       	{
            if (request != rankingRequest)
            {
                return;
            }
            if (errorMessage != null)
            {
                // On error no rows are built and the cleared container stays empty, with only a
                // popup showing the returned message.
                PopupManager.ShowPopup(PopupDataModel.Ok(notificationErrorTitle, errorMessage));
            }
            else
            {
				StartCoroutine(PopulateLeaderboard(friends));
				// The length is set at once for the full list, while rows still appear one per
				// frame. For example, 10 friends give 105*10+5 = 1055.
				scrollableArea.ContentLength = (itemIncrementalOffset*friends.Count)+5.0f;
            }
        });
	}

	public enum ResponseType
	{
		Success = 0,
		Fail = 1,
		Error = 2,
	}

	private IEnumerator PopulateLeaderboard(List<FBFriendDataModel> friendList)
	{
		// Yields after each row, so n friends take n frames to fill in. StopAllCoroutines in
		// ShowLeaderBoard cuts this off when the board is rebuilt.
		for(int i = 0; i < friendList.Count; i++)
		{
			GameObject friendItem = Instantiate(friendItemPrefab) as GameObject;
			friendItem.name = "FriendEntry";
			FacebookLeaderboardEntryDisplay friendProps = friendItem.GetComponent<FacebookLeaderboardEntryDisplay>();
			friendProps.ChangeLeaderboardEntryDisplay(friendList[i].avatarUrl, friendList[i].nickname, friendList[i].score + string.Empty, friendList[i].rank + string.Empty);
			friendItem.transform.parent = boardItemContainer.transform;
			friendItem.transform.localPosition = new Vector3(0.0f, itemOffsetY - (itemIncrementalOffset*i), itemOffsetZ);
			yield return null;
		}
	}

	private void ShowFindFriendsButton()
	{
		// The panel is built only once, and calls made while it exists do nothing.
		if(connectToFacebookPanel == null)
		{
			connectToFacebookPanel = Instantiate(connectToFacebookPanelPrefab) as GameObject;
			connectToFacebookPanel.transform.parent = boardItemContainer.transform;
			connectToFacebookPanel.transform.localPosition = new Vector3(0.0f, 0.0f, -0.1f);
			connectToFacebookPanel.name = "ConnectToFacebookButton";

			tk2dTextMesh[] textMeshes = connectToFacebookPanel.GetComponentsInChildren<tk2dTextMesh>(false);

			for (int i = 0; i < textMeshes.Length; ++i) 
			{	
				// Each active text mesh holds a localization key from the prefab. It is replaced
				// with the translated text and committed so the mesh redraws.
				textMeshes[i].text = LocalizationManager.instance.Get(textMeshes[i].text);
				textMeshes[i].Commit();
			}

			tk2dUIItem itemProperties = connectToFacebookPanel.GetComponentInChildren<tk2dUIItem>();
			itemProperties.sendMessageTarget = this.gameObject;
			// The release message targets this game object by method name, so renaming
			// AttemptFacebookConnection would silently disconnect the button.
			itemProperties.SendMessageOnReleaseMethodName = "AttemptFacebookConnection";
		}
	}

	/// <summary>
	/// Fills the container with 15 fixed placeholder rows in a single frame, using the same layout
	/// as real rows. Fifteen rows give a scroll length of 105*15+5 = 1580.
	/// </summary>
	private void PopulateDummyLeaderboard()
	{
		int numberOfDummies = 15;

		for(int i = 0; i < numberOfDummies; i++)
		{
			GameObject friendItem = Instantiate(friendItemPrefab) as GameObject;
			friendItem.name = "FriendEntry";
			FacebookLeaderboardEntryDisplay friendProps = friendItem.GetComponent<FacebookLeaderboardEntryDisplay>();
			friendProps.ChangeLeaderboardEntryDisplay("http://graph.facebook.com/100000000000000/picture", "Friend's Name", "9999", "1");
			friendItem.transform.parent = boardItemContainer.transform;
			friendItem.transform.localPosition = new Vector3(0.0f, itemOffsetY - (itemIncrementalOffset*i), itemOffsetZ);
		}

		scrollableArea.ContentLength = (itemIncrementalOffset*numberOfDummies)+5.0f;
	}

	
	public void AttemptFacebookConnection()
	{
		// Only Success goes through SocialManager's login event. Both Fail branches rebuild the
		// board directly once linking or upgrading calls back.
		IxdalorTools.IxdalorHelper.Instance.CheckSocialAccount(response => 
        {
            switch (response)
            {
                case IxdalorTools.IxdalorHelper.ResponseType.Success:
					// The handler hears only this login's result: SocialManager drops it after. It is
					// added once however often the button is tapped before that result.
					Singleton<SocialManager>.instance.loginSucess -= this.ConnectToFacebookCallback;
					Singleton<SocialManager>.instance.loginSucess += this.ConnectToFacebookCallback;
					Singleton<SocialManager>.instance.FacebookLogin();
                    break;
                
                case IxdalorTools.IxdalorHelper.ResponseType.Fail:
				{
					if (IxdalorTools.IxdalorHelper.Instance.IsRegisteredUser())
					{
						// Already a Registered User, must try to link
						IxdalorTools.IxdalorHelper.Instance.LinkGuestUserWithFacebook(() =>
						{
							ShowLeaderBoard();
						});
					}
					else
					{
						// Must upgrade guest user
						IxdalorTools.IxdalorHelper.Instance.UpgradeGuestUserWithFacebook(() =>
						{
							ShowLeaderBoard();
						});
					}
                }
                    break;
                
                case IxdalorTools.IxdalorHelper.ResponseType.Error:
                {
                    // Ignore... Means that the SDK is not ready.
                }
                	break;
            }
        });
	}


	/// <summary>
	/// Success rebuilds the board, the three failure kinds show a fixed error popup, and Cancel
	/// does nothing.
	/// </summary>
	private void ConnectToFacebookCallback(SocialManager.ResponseServerType responseServerType)
    {
		switch(responseServerType)
		{
            case SocialManager.ResponseServerType.Success:
				ShowLeaderBoard();
				break;
            case SocialManager.ResponseServerType.Fail:
            case SocialManager.ResponseServerType.ErrorConnection:
            case SocialManager.ResponseServerType.UserDeniedApp:
				PopupManager.ShowPopup(PopupDataModel.Ok(notificationErrorTitle, "There was an error connecting to Facebook"));
                break;
            case SocialManager.ResponseServerType.Cancel:
                break;
		}
    }
	
	

}
