// Stand-in for 2D Toolkit (tk2d): tk2dBaseSprite, the base of tk2dSprite and tk2dSlicedSprite: collection, sprite id, color, scale.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	// Not marked serialized, so a scene-made sprite gets no blank collection of its own; copies keep it.
	private tk2dSpriteCollectionData collection;
	[SerializeField]
	private int _spriteId;
	[SerializeField]
	private Color _color = Color.white;
	[SerializeField]
	private Vector3 _scale = Vector3.one;

	// A sprite made without a collection shares the blank one, so ids agree between sprites.
	public tk2dSpriteCollectionData Collection
	{
		get { return collection != null ? collection : tk2dSpriteCollectionData.Blank; }
		set { collection = value; }
	}

	public int spriteId
	{
		get { return _spriteId; }
		set { _spriteId = value; }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	public tk2dSpriteDefinition CurrentSprite
	{
		get
		{
			tk2dSpriteDefinition[] defs = Collection.spriteDefinitions;
			return defs != null && _spriteId >= 0 && _spriteId < defs.Length ? defs[_spriteId] : null;
		}
	}

	public int GetSpriteIdByName(string name)
	{
		return Collection.GetSpriteIdByName(name);
	}

	public void SetSprite(int newSpriteId)
	{
		_spriteId = newSpriteId;
	}

	public void SetSprite(string spriteName)
	{
		_spriteId = Collection.GetSpriteIdByName(spriteName);
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		if (newCollection != null)
		{
			collection = newCollection;
		}
		SetSprite(spriteName);
	}
}
