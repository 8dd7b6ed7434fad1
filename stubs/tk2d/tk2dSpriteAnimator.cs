// Stand-in for 2D Toolkit (tk2d): tk2dSpriteAnimator; a clip that does not loop completes after its frames / fps in game time.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
	// A clip with no frames set lasts this long.
	private const float DefaultClipSeconds = 1f;

	public tk2dSpriteAnimation Library;
	public int DefaultClipId;
	public System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	private tk2dSpriteAnimationClip currentClip;
	private bool playing;
	private float clipTime;

	// Plays the current clip again, or the library's default clip.
	public void Play()
	{
		if (currentClip == null)
		{
			if (Library != null && Library.clips != null && DefaultClipId >= 0 && DefaultClipId < Library.clips.Length)
			{
				currentClip = Library.clips[DefaultClipId];
			}
			else
			{
				currentClip = NewClip("");
			}
		}
		Play(currentClip);
	}

	// A name the library lacks gets a clip of the default length that plays once.
	public void Play(string name)
	{
		tk2dSpriteAnimationClip clip = Library != null ? Library.GetClipByName(name) : null;
		Play(clip != null ? clip : NewClip(name));
	}

	public void Play(tk2dSpriteAnimationClip clip)
	{
		currentClip = clip;
		clipTime = 0f;
		playing = clip != null;
	}

	public void StopAndResetFrame()
	{
		playing = false;
		clipTime = 0f;
	}

	private tk2dSpriteAnimationClip NewClip(string name)
	{
		tk2dSpriteAnimationClip clip = new tk2dSpriteAnimationClip();
		clip.name = name;
		clip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Once;
		return clip;
	}

	void Update()
	{
		if (!playing || currentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop)
		{
			return;
		}
		clipTime += Time.deltaTime;
		int frames = currentClip.frames != null ? currentClip.frames.Length : 0;
		float duration = frames > 0 && currentClip.fps > 0f ? frames / currentClip.fps : DefaultClipSeconds;
		if (clipTime >= duration)
		{
			playing = false;
			if (AnimationCompleted != null)
			{
				AnimationCompleted(this, currentClip);
			}
		}
	}
}
