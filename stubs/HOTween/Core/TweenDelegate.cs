// Stand-in for HOTween (Holoville.HOTween.Core): the callback types of tweens.
namespace Holoville.HOTween.Core
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();
	}
}
