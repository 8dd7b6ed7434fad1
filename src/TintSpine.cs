/*
 * Copies the red, green and blue of tintColor onto the skeleton once, at Start. Alpha and later
 * changes to tintColor are not applied.
 */
using UnityEngine;

public class TintSpine : MonoBehaviour
{
	private SkeletonComponent skel;

	public Color tintColor = Color.magenta;

	private void Start()
	{
		skel = GetComponent<SkeletonComponent>();
		if (skel)
		{
			skel.skeleton.R = tintColor.r;
			skel.skeleton.G = tintColor.g;
			skel.skeleton.B = tintColor.b;
		}
	}
}
