// Stand-in for 2D Toolkit (tk2d): tk2dSpriteFromTexture; ForceBuild shows the texture, by name, on the sprite beside it.
using UnityEngine;

[System.Serializable]
public class tk2dSpriteCollectionSize
{
	public float pixelsPerMeter = 100f;
}

public class tk2dSpriteFromTexture : MonoBehaviour
{
	public Texture texture;
	public tk2dSpriteCollectionSize spriteCollectionSize = new tk2dSpriteCollectionSize();

	public void ForceBuild()
	{
		tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
		if (sprite != null && texture != null)
		{
			sprite.SetSprite(texture.name);
		}
	}
}
