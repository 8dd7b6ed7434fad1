/*
 * Shows the shop manager's price for the linked button's item, refreshed both when the button's id
 * is set and on every enable.
 */
using UnityEngine;

public class ShopButtonPriceDisplay : MonoBehaviour 
{
	[SerializeField] private tk2dTextMesh textMesh;
	[SerializeField] private ShopButton shopButton;
	
	private void Awake()
	{
		// Subscribed here and removed in OnDestroy so the button stops calling this component once
		// it is destroyed.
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
		if(shopButton != null)
			OnShopButtonInitialized(shopButton.GetObjectId());
	}
	
	private void OnShopButtonInitialized(string objectId)
	{
		if(textMesh != null)
		{
			textMesh.text = string.Empty+ShopManager.GetPrice(objectId);
			textMesh.Commit ();
		}
	}
}
