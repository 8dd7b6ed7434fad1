using UnityEngine;

/// <summary>
/// One score boost of the mission dialog: the coin's or gem's icon and its bonus.
/// </summary>
public class ScoreBoostItem : MonoBehaviour
{
	public enum ItemType { Coin, Ruby, Sapphire, Emerald }

	public tk2dSprite icon;
	public tk2dTextMesh valueText;

	public void Configure(ItemType type, int value)
	{
		icon.SetSprite(type + "Icon");
		valueText.text = "+" + value;
		valueText.Commit();
	}
}
