/*
 * Forwards a buy request for its shop button to the ShopUI; SetShop can replace the
 * inspector-assigned ShopUI with one found on another object.
 */
using UnityEngine;

public class ShopButtonBuyRequest : MonoBehaviour 
{
	[SerializeField] private ShopButton shopButton;
	[SerializeField] private ShopUI shopUI;
	
	public void SetShop(GameObject shopGob)
	{
		shopUI = shopGob.GetComponent<ShopUI>();
	}
	
	private void OnBuyRequest()
	{
		if(shopUI && shopButton)
			shopUI.AttemptBuyObjectId(shopButton);
	}

}
