/*
 * Each frame, moves this object onto a named Spine bone: it scales the bone's world coordinates by
 * the skeleton transform's local scale, adds that transform's position, and keeps its own z.
 */
using UnityEngine;
using Spine;

public class BoneLocator : MonoBehaviour 
{
	public SkeletonComponent playerSkeleton;
	Bone bone;
	public string boneToAttachTo;
	// Use this for initialization
	void Start () 
	{
		playerSkeleton.Initialize();
		if (boneToAttachTo != null)
		{
			bone = playerSkeleton.skeleton.FindBone(boneToAttachTo);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		bone = playerSkeleton.skeleton.FindBone(boneToAttachTo);
		// Example: WorldX 2, scale x 0.5, position x 10 gives 2 × 0.5 + 10 = 11.
		float positionX = bone.WorldX * playerSkeleton.transform.localScale.x + playerSkeleton.transform.position.x;
		float positionY = bone.WorldY * playerSkeleton.transform.localScale.y + playerSkeleton.transform.position.y;
		transform.position = new Vector3(positionX, positionY, transform.position.z);
	}
}
