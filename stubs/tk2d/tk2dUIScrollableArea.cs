// Stand-in for 2D Toolkit (tk2d): tk2dUIScrollableArea keeps its content, content length and scroll value.
using UnityEngine;

public class tk2dUIScrollableArea : MonoBehaviour
{
	public GameObject contentContainer;

	[SerializeField]
	private float contentLength;
	[SerializeField]
	private float scrollValue;

	public float ContentLength
	{
		get { return contentLength; }
		set { contentLength = value; }
	}

	// Scroll position from 0 (start) to 1 (end).
	public float Value
	{
		get { return scrollValue; }
		set { scrollValue = Mathf.Clamp01(value); }
	}
}
