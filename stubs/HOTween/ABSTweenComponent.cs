// Stand-in for HOTween (Holoville.HOTween): the timeline shared by tweeners and sequences (play, pause, kill, loops, yoyo).
using System.Collections;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public abstract class ABSTweenComponent
	{
		internal float duration;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal TweenDelegate.TweenCallback onComplete;
		internal TweenDelegate.TweenCallback onPause;
		private float elapsed;
		private bool playing;
		private bool started;
		private bool setUp;
		private bool complete;
		private bool killed;

		public bool hasStarted { get { return started; } }

		public void Play()
		{
			if (killed || complete)
			{
				return;
			}
			started = true;
			playing = true;
			HOTween.Add(this);
		}

		public void Pause()
		{
			if (playing)
			{
				playing = false;
				HOTween.running.Remove(this);
				if (onPause != null)
				{
					onPause();
				}
			}
		}

		public void Kill()
		{
			killed = true;
			Stop();
		}

		private void Stop()
		{
			playing = false;
			HOTween.running.Remove(this);
		}

		public IEnumerator WaitForCompletion()
		{
			while (!complete && !killed)
			{
				yield return null;
			}
		}

		internal virtual bool TargetGone()
		{
			return false;
		}

		internal abstract void Startup();

		internal abstract void GoTo(float time);

		internal void Tick(float dt)
		{
			if (!playing)
			{
				return;
			}
			if (!setUp)
			{
				setUp = true;
				Startup();
			}
			elapsed += dt;
			float total = loops < 0 ? float.MaxValue : loops * duration;
			if (duration <= 0f || elapsed >= total)
			{
				int n = loops < 0 ? 1 : loops;
				GoTo(loopType == LoopType.Yoyo && n % 2 == 0 ? 0f : duration);
				complete = true;
				Stop();
				if (onComplete != null)
				{
					onComplete();
				}
				return;
			}
			int loop = (int)(elapsed / duration);
			float local = elapsed - loop * duration;
			GoTo(loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - local : local);
		}
	}
}
