// Stand-in for HOTween (Holoville.HOTween): a sequence playing appended tweeners one after another.
using System.Collections.Generic;

namespace Holoville.HOTween
{
	public class Sequence : ABSTweenComponent
	{
		private List<Tweener> items = new List<Tweener>();
		private List<float> starts = new List<float>();
		private float lastTime;

		public Sequence() : this(new SequenceParms())
		{
		}

		public Sequence(SequenceParms parms)
		{
			loops = parms.loops;
			loopType = parms.loopType;
			onComplete = parms.onComplete;
			onPause = parms.onPause;
		}

		/// <summary>Takes the tweener out of independent play and queues it after the others; returns the new duration.</summary>
		public float Append(Tweener tween)
		{
			tween.Pause();
			starts.Add(duration);
			items.Add(tween);
			duration += tween.duration;
			return duration;
		}

		internal override bool TargetGone()
		{
			foreach (Tweener t in items)
			{
				if (t.TargetGone())
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>Each tweener reads its start where the previous one ends; then all go back to their start.</summary>
		internal override void Startup()
		{
			foreach (Tweener t in items)
			{
				t.Startup();
				t.Apply(t.duration, false);
			}
			for (int i = items.Count - 1; i >= 0; i--)
			{
				items[i].Apply(0f, false);
				items[i].lastTime = 0f;
			}
			lastTime = 0f;
		}

		internal override void GoTo(float time)
		{
			bool forward = time >= lastTime;
			for (int k = 0; k < items.Count; k++)
			{
				int i = forward ? k : items.Count - 1 - k;
				Tweener t = items[i];
				float local = time - starts[i];
				t.GoToInSequence(local < 0f ? 0f : local > t.duration ? t.duration : local);
			}
			lastTime = time;
		}
	}
}
