/*
 * Shows how many of a shop item the player owns on that item's button. Awake clears the text and
 * listens both to the button's initialization and to the static purchase-success action. Each
 * notification carries an object id, and only the button with the matching id refreshes.
 */
using UnityEngine;

public class ItemButtonAmount : MonoBehaviour {

	[SerializeField]
	private ShopButton shopButton;

	[SerializeField]
	public tk2dTextMesh amountTextMesh;

	[SerializeField]
	private GameObject textFrame;

	[SerializeField]
	private GameObject plusIcon;
	
	[SerializeField]
	private GameObject buttonUpIcon;

	[SerializeField]
	private GameObject buttonDownIcon;

	private void Awake() {
		SetTextAmount(0);
		shopButton.InitializedEvent += OnUpdateItemAmount;
		ShopManager.PurchaseRequestSuccessAction += OnUpdateItemAmount;
	}

	/// <summary>
	/// The static action outlives this object, so the handler must be removed here.
	/// </summary>
	private void OnDestroy() {
		shopButton.InitializedEvent -= OnUpdateItemAmount;
		ShopManager.PurchaseRequestSuccessAction -= OnUpdateItemAmount;
	}

	private void SetTextAmount(int amount) {
		if(amountTextMesh != null) {
			amountTextMesh.text = "" + amount;
		}
	}

	private void OnUpdateItemAmount(string objectId) {
		if(shopButton != null && shopButton.GetObjectId() == objectId) {
			
			int amount = ShopManager.GetNumItems(objectId);

			// Owning at least one hides the plus icon and both button icons and shows the count.
			// At zero the count and frame are hidden and the plus icon returns, while the button
			// icons keep whatever state they had.
			if(amount > 0) {				
				amountTextMesh.gameObject.SetActive(true);
				textFrame.SetActive(true);
				plusIcon.SetActive(false);
				
				buttonUpIcon.SetActive(false);
				buttonDownIcon.SetActive(false);
				
				SetTextAmount(amount);
			} else {
				amountTextMesh.gameObject.SetActive(false);
				textFrame.SetActive(false);
				plusIcon.SetActive(true);
			}
		}
	}
}
