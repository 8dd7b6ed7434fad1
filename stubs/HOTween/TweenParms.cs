// Stand-in for HOTween (Holoville.HOTween): the chained parameters of tweeners and sequences.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public class TweenParms
	{
		internal List<string> propNames = new List<string>();
		internal List<object> propValues = new List<object>();
		/// <summary>
		/// Tweeners default to EaseOutQuad in this stub; HOTween's own default ease,
		/// HOTween.defEaseType, is EaseOutExpo.
		/// </summary>
		internal EaseType ease = EaseType.EaseOutQuad;
		internal TweenDelegate.TweenCallback onUpdate;
		internal TweenDelegate.TweenCallback onComplete;

		public TweenParms Prop(string propName, object endValue)
		{
			propNames.Add(propName);
			propValues.Add(endValue);
			return this;
		}

		public TweenParms Ease(EaseType easeType)
		{
			ease = easeType;
			return this;
		}

		public TweenParms OnUpdate(TweenDelegate.TweenCallback callback)
		{
			onUpdate = callback;
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallback callback)
		{
			onComplete = callback;
			return this;
		}
	}

	public class SequenceParms
	{
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal TweenDelegate.TweenCallback onComplete;
		internal TweenDelegate.TweenCallback onPause;

		/// <summary>Loop count, -1 for ever.</summary>
		public SequenceParms Loops(int count, LoopType type)
		{
			loops = count;
			loopType = type;
			return this;
		}

		public SequenceParms OnComplete(TweenDelegate.TweenCallback callback)
		{
			onComplete = callback;
			return this;
		}

		public SequenceParms OnPause(TweenDelegate.TweenCallback callback)
		{
			onPause = callback;
			return this;
		}
	}
}
