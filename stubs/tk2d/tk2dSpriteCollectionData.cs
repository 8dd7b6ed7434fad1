// Stand-in for 2D Toolkit (tk2d): a sprite collection; a name it does not hold yet is added, so ids stay stable.
using UnityEngine;

[System.Serializable]
public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

	private static tk2dSpriteCollectionData blank;

	internal static tk2dSpriteCollectionData Blank
	{
		get
		{
			if (blank == null)
			{
				GameObject go = new GameObject("tk2dSpriteCollectionData");
				Object.DontDestroyOnLoad(go);
				blank = go.AddComponent<tk2dSpriteCollectionData>();
			}
			return blank;
		}
	}

	public int GetSpriteIdByName(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return 0;
		}
		if (spriteDefinitions == null)
		{
			spriteDefinitions = new tk2dSpriteDefinition[0];
		}
		for (int i = 0; i < spriteDefinitions.Length; i++)
		{
			if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name)
			{
				return i;
			}
		}
		// An unknown name is appended and given the next id, which grows the array; tk2d instead
		// returns 0 and adds nothing.
		int id = spriteDefinitions.Length;
		System.Array.Resize(ref spriteDefinitions, id + 1);
		spriteDefinitions[id] = new tk2dSpriteDefinition();
		spriteDefinitions[id].name = name;
		return id;
	}
}
