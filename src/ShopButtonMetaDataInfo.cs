/*
 * Writes the name and description of a shop button's item: mount data for mounts, and bank item
 * data for currency paid with hard payment. It refreshes when the button's id is set and on every
 * enable; any other kind of item leaves the texts as they are.
 */
using UnityEngine;

public class ShopButtonMetaDataInfo : MonoBehaviour 
{
	[SerializeField] private tk2dTextMesh nameTextMesh;
	[SerializeField] private tk2dTextMesh descTextMesh;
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
		if(shopButton != null)
			OnShopButtonInitialized(shopButton.GetObjectId());
	}
	
	private void UpdateText(string name, string description)
	{
		if(nameTextMesh != null)
		{
			nameTextMesh.text = name;
			nameTextMesh.Commit ();
		}
		
		if(descTextMesh != null)
		{
			descTextMesh.text = description;
			descTextMesh.Commit ();
		}
	}
	
	private void OnShopButtonInitialized(string objectId)
	{
		// Skips ids that no longer match the button, and empty ids such as the unset one OnEnable
		// may pass.
		if(objectId != shopButton.GetObjectId () || string.IsNullOrEmpty(objectId))
			return;
		
		if(ShopManager.IsMount(objectId))
		{
			MountDataModel MDM = DMAccessManager.instance.GetSingle<MountDataModel>(shopButton.GetObjectId());
			if(MDM != null)
			{
				UpdateText(MDM.name, MDM.description);
			}
		}
		else if(ShopManager.IsCurrency(objectId) && ShopManager.IsPaymentHard(objectId))
		{
			Ixdalor.ItemData itemData = BankManager.instance.GetASCItem(objectId);
			if(itemData != null)
			{
				// For currency items, the description line shows the item's original price label.
				UpdateText(itemData.name, itemData.originPriceLabel);
			}
		}
	}
}
