// Stand-in for HOTween (Holoville.HOTween): the entry point; tweens run over game time on one hidden runner object.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
	public static class HOTween
	{
		internal static List<ABSTweenComponent> running = new List<ABSTweenComponent>();
		private static HOTweenRunner runner;

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			Tweener t = new Tweener(target, duration, parms);
			t.Play();
			return t;
		}

		public static Tweener To(object target, float duration, string propName, object endValue)
		{
			return To(target, duration, new TweenParms().Prop(propName, endValue));
		}

		/// <summary>Kills the running tweeners of the target (not those inside sequences); returns how many.</summary>
		public static int Kill(object target)
		{
			int count = 0;
			foreach (ABSTweenComponent c in running.ToArray())
			{
				Tweener t = c as Tweener;
				if (t != null && ReferenceEquals(t.target, target))
				{
					t.Kill();
					count++;
				}
			}
			return count;
		}

		internal static void Add(ABSTweenComponent c)
		{
			if (runner == null)
			{
				running.Clear();
				GameObject go = new GameObject("HOTween");
				Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<HOTweenRunner>();
			}
			if (!running.Contains(c))
			{
				running.Add(c);
			}
		}
	}

	internal class HOTweenRunner : MonoBehaviour
	{
		void Update()
		{
			float dt = Time.deltaTime;
			foreach (ABSTweenComponent c in HOTween.running.ToArray())
			{
				if (!HOTween.running.Contains(c))
				{
					continue;
				}
				try
				{
					if (c.TargetGone())
					{
						c.Kill();
					}
					else
					{
						c.Tick(dt);
					}
				}
				catch (System.Exception e)
				{
					Debug.LogError("HOTween: " + e);
					c.Kill();
				}
			}
		}
	}
}
