/*
 * A list item for one invitable friend that shows the name, coin reward and avatar and tracks
 * selection through a child check box. The check box's change event, hooked in Start, is forwarded
 * as OnSelectedStatusChangeEvent and mirrored into selected. SetSelectedStatus goes through the
 * check box, so once Start has run, a change made from code also reaches the item's listeners.
 */
using UnityEngine;

public class FacebookInviteFriendListItemUIController : MonoBehaviour
{
	public delegate void SelectedStatusChangeNotifier(bool isSelected);
	public event SelectedStatusChangeNotifier OnSelectedStatusChangeEvent;

	[SerializeField] private CheckBoxUIController selectItemController = null;
	[SerializeField] private tk2dTextMesh nametk2dTextMesh = null;
	[SerializeField] private TextMesh nameTextMesh = null;
	[SerializeField] private tk2dTextMesh coinsRewardsTextMesh = null;
	[SerializeField] private ImageLoaderUIController imageController = null;
	[SerializeField] private tk2dSprite itemIconSprite = null;

	// Properties
	public string id;
	public bool selected;


	#region Game_Flow
	// Use this for initialization
	void Start ()
	{
		selectItemController.OnChangeStatusEvent += OnChangeSelectedEvent;
	}

	#endregion


	#region Public
	public void SetSelectedStatus(bool isSelected)
	{
		if(selectItemController != null)
		{
			selectItemController.SetSelected(isSelected);
		}

		selected = isSelected;
	}
	#endregion

	#region Events
	private void OnChangeSelectedEvent(bool isSelected)
	{
		// Invoke the event
		if(OnSelectedStatusChangeEvent != null) OnSelectedStatusChangeEvent(isSelected);

		selected = isSelected;
	}
	#endregion

	#region private Helpers
	private void SetItemIcon(string spriteName)
	{
		// An empty sprite name leaves the current sprite unchanged.
		if( itemIconSprite != null && !string.IsNullOrEmpty(spriteName) )
		{
			itemIconSprite.SetSprite( spriteName );
		}
	}
	#endregion

	#region Properties
	public void SetProperties (string id, string name, string coinsReward, string avatarUrl)
	{
		// Set up properties
		this.id = id;

		// Detecting the encoding of a string
		// https://stackoverflow.com/questions/742081/how-do-i-detect-the-encoding-of-a-string-in-c-sharp-if-ascii-utf-7-utf-8-or-be
		bool isAscii = System.Text.Encoding.UTF8.GetByteCount(name) == name.Length;
		
		// UTF-8 uses one byte per character only for ASCII, so the counts match only for ASCII
		// names: "Ana" gives 3 and 3, while "Zoë" gives 4 and 3. GetByteCount throws on a null
		// name.
		if(isAscii)
		{
			if(nametk2dTextMesh != null)
			{
				nametk2dTextMesh.text = name;
				nametk2dTextMesh.Commit();
			}
			if(nameTextMesh != null)
			{
				nameTextMesh.gameObject.SetActive(false);
			}
		}
		else
		{
			// Non-ASCII names go to the Unity TextMesh, and the tk2d text is emptied so that only
			// one name shows.
			if(nametk2dTextMesh != null)
			{
				nametk2dTextMesh.text = string.Empty;
				nametk2dTextMesh.Commit();
			}
			if(nameTextMesh != null)
			{
				nameTextMesh.gameObject.SetActive(true);
				nameTextMesh.text = name;
			}
		}

		// An empty reward leaves the previous text in place.
		if(coinsRewardsTextMesh != null && !string.IsNullOrEmpty(coinsReward) )
		{
			coinsRewardsTextMesh.text = coinsReward;
			coinsRewardsTextMesh.Commit();
		}
		if(imageController != null)
		{
			imageController.SetImage(avatarUrl);
		}
	}
	#endregion
}
