/*
 * Plays the set Spine animation on the assigned SkeletonAnimation each time the object is enabled,
 * looping only when loop is set.
 */
using UnityEngine;

public class PlaySkeletonAnimationOnEnable : MonoBehaviour 
{
	[SerializeField]
	private SkeletonAnimation skelAnim;

    [SerializeField]
    private string animName;

    [SerializeField]
    private bool loop = false;

    void OnEnable()
    {        
        skelAnim.PlayAnimation(animName, loop);
    }
}
