/*
 * Picks the sprite for a special item from its three-character id. The first two characters select
 * an itemConfig entry whose spriteNamePrefix starts the sprite name, and the third character picks
 * a colour suffix. "_low" is then appended. SetId stores the id and applies the sprite at once, so
 * it relies on Awake having cached the sprite component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpecialItemBehaviour : MonoBehaviour
{
	/// <summary>
	/// These ids follow the same scheme: the last digit is the colour, from 0 for blue to 3 for
	/// purple.
	/// </summary>
	public static class SPECIAL_ITEM_TYPE
	{
		public const string EGG_BLUE = "300";

		public const string EGG_RED = "301";

		public const string EGG_GREEN = "302";

		public const string EGG_PURPLE = "303";

		public const string MUSHROOM_BLUE = "310";

		public const string MUSHROOM_RED = "311";

		public const string MUSHROOM_GREEN = "312";

		public const string MUSHROOM_PURPLE = "313";

		public const string CRYSTAL_BLUE = "320";

		public const string CRYSTAL_RED = "321";

		public const string CRYSTAL_GREEN = "322";

		public const string CRYSTAL_PURPLE = "323";

		public const string CAULDRON_BLUE = "330";

		public const string CAULDRON_RED = "331";

		public const string CAULDRON_GREEN = "332";

		public const string CAULDRON_PURPLE = "333";

		public const string TRAP_GREEN = "342";
	}

	[Serializable]
	public class ItemInfo
	{
		public string idPrefix;

		public string spriteNamePrefix;
	}

	public List<ItemInfo> itemConfig;

	private tk2dSprite spriteController;

	private string id;

	private ItemInfo itemInfo;

	private void Awake()
	{
		spriteController = base.gameObject.GetComponent<tk2dSprite>();
	}

	public void SetId(string id)
	{
		this.id = id;
		BuildProps();
	}

	public string GetId()
	{
		return id;
	}

	private void BuildProps()
	{
		// For id "311" and an entry whose idPrefix is "31", the name is that entry's
		// spriteNamePrefix + "_red" + "_low". An unknown prefix or colour adds an empty string
		// after logging an error.
		string spriteName = GetSpriteNamePrefix() + GetSpriteColorSuffix();
		spriteName += "_low";
		spriteController.SetSprite(spriteController.Collection.GetSpriteIdByName(spriteName));
	}

	private string GetSpriteNamePrefix()
	{
		// An id shorter than three characters makes Substring throw, either here or in
		// GetSpriteColorSuffix.
		string idPrefix = id.Substring(0, 2);
		for (int i = 0; i < itemConfig.Count; i++)
		{
			// The first matching entry wins, so later entries with the same prefix are ignored.
			if (itemConfig[i].idPrefix == idPrefix)
			{
				return itemConfig[i].spriteNamePrefix;
			}
		}
		Debug.LogError("SpecialItemBehaviour.GetSpriteNamePrefix >>> idPrefix Not Found: " + idPrefix);
		return string.Empty;
	}

	private string GetSpriteColorSuffix()
	{
		string colorDigit = id.Substring(2, 1);
		string result = string.Empty;
		switch (colorDigit)
		{
		case "0":
			result = "_blue";
			break;
		case "1":
			result = "_red";
			break;
		case "2":
			result = "_green";
			break;
		case "3":
			result = "_purple";
			break;
		default:
			Debug.LogError("SpecialItemBehaviour.GetSpriteColorSuffix >>> idColor Not Found: " + colorDigit);
			break;
		}
		return result;
	}
}
