// Stand-in for NGUI (UISprite): a widget showing one named sprite of an atlas.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;
	UIAtlas.Sprite mSprite;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set
		{
			mAtlas = value;
			mSprite = null;
		}
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			mSpriteName = value;
			mSprite = null;
		}
	}

	// The atlas entry named spriteName; setting it also sets spriteName.
	public UIAtlas.Sprite sprite
	{
		get
		{
			if (mSprite == null && mAtlas != null)
			{
				mSprite = mAtlas.GetSprite(mSpriteName);
			}
			return mSprite;
		}
		set
		{
			mSprite = value;
			mSpriteName = value != null ? value.name : null;
		}
	}
}
