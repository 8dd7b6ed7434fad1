/*
 * Swaps a child tk2d sprite between its normal and pressed frames as the button is pressed and
 * released, and opens the community screen through the social service.
 */
using UnityEngine;

public class IxdalorCommunityButtonHandler : MonoBehaviour 
{
	public string normalStateSprite;
	public string downStateSprite;
	private int normalStateSpriteId;
	private int downStateSpriteId;
	private tk2dSprite buttonSprite;
	
	void Start ()
	{
		buttonSprite = gameObject.GetComponentInChildren<tk2dSprite>();
		tk2dSpriteCollectionData spriteCollection = buttonSprite.Collection;
		// Names are turned into ids once here, and the press handlers rely on this, since
		// buttonSprite is null until Start runs.
		normalStateSpriteId = spriteCollection.GetSpriteIdByName(normalStateSprite);
		downStateSpriteId = spriteCollection.GetSpriteIdByName(downStateSprite);
	}
	
	public void ShowCommunityUIAction()
	{
		Ixdalor.SocialService.showCommunityUI();
	}
	
	public void OnIxdalorButtonDown()
	{
		buttonSprite.SetSprite(downStateSpriteId);
	}
	
	public void OnIxdalorButtonRelease()
	{
		buttonSprite.SetSprite(normalStateSpriteId);
	}
}
