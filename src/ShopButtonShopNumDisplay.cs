/*
 * Shows ShopManager.GetShopNum for the linked button's item, refreshed both when the button's id
 * is set and on every enable.
 */
using UnityEngine;

public class ShopButtonShopNumDisplay : MonoBehaviour 
{
	[SerializeField] private tk2dTextMesh textMesh;
	[SerializeField] private ShopButton shopButton;
	
	private void Awake()
	{
		if(shopButton != null)
			shopButton.InitializedEvent += OnShopButtonInitialized;
	}
	
	
	private void OnDestroy()
	{
		if(shopButton != null)
			shopButton.InitializedEvent -= OnShopButtonInitialized;
	}
	
	
	private void OnEnable()
	{
		// Catches an id that was set before Awake subscribed; the id may still be unset here.
		if(shopButton != null)
			OnShopButtonInitialized(shopButton.GetObjectId());
	}
	
	private void OnShopButtonInitialized(string objectId)
	{
		if(textMesh != null)
		{
			textMesh.text = string.Empty+ShopManager.GetShopNum(objectId);
			textMesh.Commit ();
		}
	}
}
