// Stand-in for 2D Toolkit (tk2d): tk2dSprite, with the Alpha property the game added (the alpha of color).
using UnityEngine;

public class tk2dSprite : tk2dBaseSprite
{
	public float Alpha
	{
		get { return color.a; }
		set
		{
			Color c = color;
			c.a = value;
			color = c;
		}
	}
}
