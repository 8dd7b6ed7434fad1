// Stand-in for the Spine 1.x runtime (Spine): the animation state of one track, advanced in game time by SkeletonAnimation.
namespace Spine
{
	public class AnimationState
	{
		public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

		/// <summary>Raised each time the current animation reaches its end (every loop when looping).</summary>
		public event CompleteDelegate Complete;

		internal object owner;
		private Animation current;
		private float time;
		private bool loop;

		internal Animation Current { get { return current; } }
		internal bool Loop { get { return loop; } set { loop = value; } }

		internal void SetAnimation(Animation animation, bool loop)
		{
			current = animation;
			this.loop = loop;
			time = 0f;
		}

		/// <summary>True once the current animation has played through (or when nothing plays).</summary>
		public bool IsComplete()
		{
			return current == null || time >= current.Duration;
		}

		internal void Update(float delta)
		{
			if (current == null || delta <= 0f)
			{
				return;
			}
			Animation playing = current;
			float duration = playing.Duration;
			float before = time;
			if (!loop && before >= duration)
			{
				return;
			}
			time += delta;
			if (duration <= 0f)
			{
				if (before <= 0f)
				{
					RaiseComplete(1);
				}
				return;
			}
			int loopsBefore = (int)(before / duration);
			int loopsAfter = (int)(time / duration);
			if (!loop)
			{
				if (time >= duration)
				{
					RaiseComplete(1);
				}
				return;
			}
			for (int i = loopsBefore + 1; i <= loopsAfter && current == playing; i++)
			{
				RaiseComplete(i);
			}
		}

		private void RaiseComplete(int loopCount)
		{
			if (Complete != null)
			{
				Complete(this, 0, loopCount);
			}
		}
	}
}
