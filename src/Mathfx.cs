/*
 * Tests whether two rectangles overlap; rectangles that only share an edge don't count.
 */
using UnityEngine;

public class Mathfx : MonoBehaviour
{
	public static bool IntersectRect( Rect r1, Rect r2 )
	{
		return 	r1.xMin < r2.xMax && 
				r1.xMax > r2.xMin && 
				r1.yMin < r2.yMax && 
				r1.yMax > r2.yMin;
	}
}
