// Stand-in for the Ixdalor SDK: NDKPlugin, the kept object the native plugin talks to.
using UnityEngine;

namespace Ixdalor
{
	public class NDKPlugin : MonoBehaviour
	{
		static NDKPlugin instance;

		public static void EnsureInstantiated()
		{
			if (instance != null)
			{
				return;
			}
			GameObject go = new GameObject("NDKPlugin");
			Object.DontDestroyOnLoad(go);
			instance = go.AddComponent<NDKPlugin>();
		}
	}
}
