// Stand-in for 2D Toolkit (tk2d): tk2dCamera, the game's camera, with its native resolution.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
	private static tk2dCamera instance;

	public int nativeResolutionHeight = 720;

	public static tk2dCamera Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Object.FindObjectOfType(typeof(tk2dCamera)) as tk2dCamera;
			}
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
	}
}
