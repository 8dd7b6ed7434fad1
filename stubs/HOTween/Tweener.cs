// Stand-in for HOTween (Holoville.HOTween): a tweener moving named fields or properties of one target with an ease.
using System.Collections.Generic;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

namespace Holoville.HOTween
{
	public class Tweener : ABSTweenComponent
	{
		internal object target;
		private EaseType ease;
		private TweenDelegate.TweenCallback onUpdate;
		private List<PropPlugin> props = new List<PropPlugin>();
		internal float lastTime;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			this.target = target;
			this.duration = duration;
			ease = parms.ease;
			onUpdate = parms.onUpdate;
			onComplete = parms.onComplete;
			for (int i = 0; i < parms.propNames.Count; i++)
			{
				PropPlugin p = PropPlugin.Find(target, parms.propNames[i], parms.propValues[i]);
				if (p != null)
				{
					props.Add(p);
				}
			}
		}

		internal override bool TargetGone()
		{
			UnityEngine.Object o = target as UnityEngine.Object;
			return !ReferenceEquals(o, null) && o == null;
		}

		internal override void Startup()
		{
			foreach (PropPlugin p in props)
			{
				p.Startup();
			}
			lastTime = 0f;
		}

		internal void Apply(float time, bool callbacks)
		{
			float t = duration > 0f ? EaseCurve.Evaluate(ease, time / duration) : 1f;
			foreach (PropPlugin p in props)
			{
				p.Apply(t);
			}
			if (callbacks && onUpdate != null)
			{
				onUpdate();
			}
		}

		internal override void GoTo(float time)
		{
			Apply(time, true);
			lastTime = time;
		}

		/// <summary>Moves this tweener inside a sequence, raising its OnComplete when it reaches its end.</summary>
		internal void GoToInSequence(float time)
		{
			if (time == lastTime)
			{
				return;
			}
			bool reachedEnd = time >= duration && lastTime < duration;
			GoTo(time);
			if (reachedEnd && onComplete != null)
			{
				onComplete();
			}
		}
	}
}
