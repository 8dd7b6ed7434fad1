// Stand-in for the Spine 1.x runtime for Unity: a skeleton that plays named animations, keeping state only (global namespace).
using UnityEngine;
using Spine;

public class SkeletonAnimation : SkeletonComponent
{
	public string animationName;
	public bool loop;
	public float timeScale = 1f;
	private Spine.AnimationState animState;

	public Spine.AnimationState state
	{
		get
		{
			Initialize();
			return animState;
		}
	}

	public override void Initialize()
	{
		base.Initialize();
		if (animState == null || !ReferenceEquals(animState.owner, this))
		{
			animState = new Spine.AnimationState();
			animState.owner = this;
			if (!string.IsNullOrEmpty(animationName))
			{
				skeleton.Data.FindAnimation(animationName);
			}
		}
	}

	/// <summary>Starts over with a fresh skeleton and an empty state (subscribers are dropped).</summary>
	public void Reset()
	{
		NewSkeleton();
		animState = null;
		Initialize();
		animationName = null;
	}

	/// <summary>
	/// Plays the named animation. Without restart, the same animation still playing keeps going
	/// (only its loop flag changes); otherwise it starts from its beginning.
	/// </summary>
	public void PlayAnimation(string name, bool loop = true, bool restart = false)
	{
		Spine.AnimationState s = state;
		this.loop = loop;
		animationName = name;
		Spine.Animation current = s.Current;
		if (!restart && current != null && current.name == name && !s.IsComplete())
		{
			s.Loop = loop;
			return;
		}
		s.SetAnimation(skeleton.Data.FindAnimation(name), loop);
	}

	void Update()
	{
		Spine.AnimationState s = state;
		Spine.Animation current = s.Current;
		if (string.IsNullOrEmpty(animationName))
		{
			if (current != null)
			{
				s.SetAnimation(null, loop);
			}
		}
		else if (current == null || current.name != animationName)
		{
			s.SetAnimation(skeleton.Data.FindAnimation(animationName), loop);
		}
		s.Loop = loop;
		s.Update(Time.deltaTime * timeScale);
	}
}
