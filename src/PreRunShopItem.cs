using UnityEngine;

/// <summary>
/// An item of the pre-run shop: its icon and how many are offered; its buy button (message "Buy") hands
/// the item to the callback.
/// </summary>
public class PreRunShopItem : MonoBehaviour
{
	public enum ItemType { QuickStart, Shield, SilverCoins, AttackBoost, SuperTornado }
	public delegate void Callback(PreRunShopItem item);

	public tk2dSprite icon;
	public tk2dTextMesh countText;
	private Callback buy;

	public void Configure(ItemType type, int count, Callback onBuy)
	{
		buy = onBuy;
		icon.SetSprite(type == ItemType.QuickStart ? "Tornado" : type.ToString());
		countText.text = "x" + count;
		countText.Commit();
	}

	private void Buy()
	{
		if(buy != null)
		{
			buy(this);
		}
	}
}
