using System;
using UnityEngine;

/// <summary>
/// Shows the gold or diamonds the player has (AvailableFunds); its add button (message "AddFunds") calls
/// back with the kind of funds, to open the matching shop.
/// </summary>
public class FundsCounter : MonoBehaviour
{
	public enum ItemType { Gold, Diamonds }

	public tk2dSprite icon;
	public tk2dTextMesh fundsText;
	private ItemType itemType;
	private int availableFunds;
	private Action<ItemType> addFunds;

	public int AvailableFunds
	{
		get { return availableFunds; }
		set
		{
			availableFunds = value;
			fundsText.text = "" + value;
			fundsText.Commit();
		}
	}

	public void Configure(ItemType type, int funds, Action<ItemType> onAddFunds)
	{
		itemType = type;
		addFunds = onAddFunds;
		icon.SetSprite(type == ItemType.Gold ? "CoinIcon" : "DiamondIcon");
		AvailableFunds = funds;
	}

	private void AddFunds()
	{
		if(addFunds != null)
		{
			addFunds(itemType);
		}
	}
}
