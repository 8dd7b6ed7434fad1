/*
 * Shows a bonus-percentage badge for a shop button's item, or hides it when the shop manager
 * returns no bonus. It refreshes when the button's id is set through InitializedEvent and again on
 * every enable. The enable refresh also covers an id that was set before Awake subscribed.
 */
using UnityEngine;

public class RunnerButtonBonusInfoUI : MonoBehaviour
{
	#region fields
		[SerializeField] private GameObject background;
		[SerializeField] private tk2dTextMesh bonusPercentageTextMesh;
		[SerializeField] private ShopButton shopButton;
		[SerializeField] private bool isBankItem = false;
	#endregion
	#region monobehavior callbacks
		private void Awake()
		{
			// Subscribed here and removed in OnDestroy so the button stops calling this component
			// once it is destroyed.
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
	#endregion
	#region event callbacks
		private void OnShopButtonInitialized(string objectId)
		{
			string bonusPercentage = ShopManager.GetItemFreePercentageAsString(objectId, isBankItem);
			// A null result means no bonus; the text is reset to "0" before the badge hides.
			if(bonusPercentage != null)
			{
				Show();
				bonusPercentageTextMesh.text = bonusPercentage;
			}
			else
			{
				bonusPercentageTextMesh.text = "0";
				Hide();
			}
		}
	#endregion
	#region others
		private void Show()
		{
			background.SetActive(true);
			bonusPercentageTextMesh.gameObject.SetActive(true);
		}
		
		
		private void Hide()
		{
			background.SetActive(false);
			bonusPercentageTextMesh.gameObject.SetActive(false);
		}
	#endregion
}
