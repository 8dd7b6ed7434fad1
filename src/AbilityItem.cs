using UnityEngine;

/// <summary>
/// A slot of the mission dialog's ability row: the ability's icon and its value; None leaves the slot
/// empty.
/// </summary>
public class AbilityItem : MonoBehaviour
{
	public enum ItemType { Invincible, Fever, Warp, None }

	public tk2dSprite icon;
	public tk2dTextMesh valueText;

	public void Configure(ItemType type, int value)
	{
		icon.gameObject.SetActive(type != ItemType.None);
		valueText.gameObject.SetActive(type != ItemType.None);
		if(type == ItemType.None)
		{
			return;
		}
		
		icon.SetSprite(type == ItemType.Invincible ? "Invincible" : type == ItemType.Fever ? "IconFever" : "Warp");
		valueText.text = "" + value;
		valueText.Commit();
	}
}
