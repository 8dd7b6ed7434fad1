/*
 * Sets a shop button's sprite from the item data for its object id. It refreshes when the button
 * initializes or when the static purchase-success action fires for that same id, and both handlers
 * are removed in OnDestroy.
 */
using UnityEngine;

public class ItemButtonVisuals : MonoBehaviour {

	[SerializeField]
	private ShopButton shopButton;

	[SerializeField]
	public tk2dSprite sprite;
	
	private void Awake() {
		shopButton.InitializedEvent += OnUpdateItem;
		ShopManager.PurchaseRequestSuccessAction += OnUpdateItem;
	}
	
	private void OnDestroy() {
		shopButton.InitializedEvent -= OnUpdateItem;
		ShopManager.PurchaseRequestSuccessAction -= OnUpdateItem;
	}
	
	private void OnUpdateItem(string objectId) {
		if(shopButton != null && shopButton.GetObjectId() == objectId) {
			ItemDataModel item = Singleton<DMAccessManager>.instance.GetSingle<ItemDataModel>(shopButton.GetObjectId());
			
			sprite.SetSprite(item.spriteName);
		}
	}	
}
