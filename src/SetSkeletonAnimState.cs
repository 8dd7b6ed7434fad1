using UnityEngine;

// Animation setting tool for skeletons - sets animation to allow or trigger one time looping animations like door opening
public class SetSkeletonAnimState : MonoBehaviour 
{
	[SerializeField] private GameObject skeleton;
	[SerializeField] private string animName = string.Empty;
	[SerializeField] private bool animate;
	
	private bool animStateChanged;
	
	void OnEnable ()
	{
		animStateChanged = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Applies the state only once per enable; disabling and re-enabling the object applies it
		// again.
		if(!animStateChanged)
		{
			SkeletonAnimation[] subSkels = skeleton.GetComponentsInChildren<SkeletonAnimation>();
			
			for(int index = 0; index < subSkels.Length; ++index)
			{
				if(animate)
				{
					// With no animation name set, the skeleton's first animation is looped.
					if(string.IsNullOrEmpty(animName))
                        subSkels[index].PlayAnimation(subSkels[index].skeleton.Data.Animations[0].name, true);
					else
                        subSkels[index].PlayAnimation(animName, true);
				}
				else
				{
					// A zero time scale freezes the skeleton on its current pose instead of
					// playing.
					subSkels[index].timeScale = 0;
				}
				animStateChanged = true;
			}
		}
	}
}
