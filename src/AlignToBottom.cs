/*
 * Stores inspector-set x and y offsets, a target GameObject and another AlignToBottom.
 */
using UnityEngine;

public class AlignToBottom : MonoBehaviour 
{
	public float xOffset;
	public float yOffset;
	[SerializeField]
	private GameObject alignTo;
	[SerializeField]
	private AlignToBottom kickee;
}
