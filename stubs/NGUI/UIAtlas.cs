// Stand-in for NGUI (UIAtlas): a named list of sprites that UISprite picks from.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public class Sprite
	{
		public string name = "Unnamed";
	}

	[SerializeField] List<Sprite> sprites = new List<Sprite>();

	public List<Sprite> spriteList
	{
		get { return sprites; }
		set { sprites = value; }
	}

	public Sprite GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}
		foreach (Sprite s in sprites)
		{
			if (s.name == name)
			{
				return s;
			}
		}
		return null;
	}
}
