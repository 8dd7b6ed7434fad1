// Stand-in for 2D Toolkit (tk2d): an animation library (tk2dSpriteAnimation) and its clips and frames.
using UnityEngine;

[System.Serializable]
public class tk2dSpriteAnimationFrame
{
	public int spriteId;
}

[System.Serializable]
public class tk2dSpriteAnimationClip
{
	public enum WrapMode
	{
		Loop,
		Once
	}

	public string name;
	public tk2dSpriteAnimationFrame[] frames;
	public float fps = 30f;
	public WrapMode wrapMode;
}

public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips;

	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		if (clips != null)
		{
			for (int i = 0; i < clips.Length; i++)
			{
				if (clips[i] != null && clips[i].name == name)
				{
					return clips[i];
				}
			}
		}
		return null;
	}
}
