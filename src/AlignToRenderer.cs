/*
 * Places this object at alignTo's position plus its renderer's width on x, or half that width when
 * useExtents is set, plus the offsets. For example, x 100 with a 40-unit width gives 140, or 120
 * with useExtents. It runs once alignTo is set, and again every frame when alwaysAlign is set.
 */
using UnityEngine;

public class AlignToRenderer : MonoBehaviour {

	public float xOffset = 0;
	public float yOffset = 0;
	public float zOffset = 0.1f;
	
	[SerializeField]
	GameObject alignTo = null;
	[SerializeField]
	bool useExtents = false;

	bool isAligned = false;

	[SerializeField]
	bool alwaysAlign = false;


	// Update is called once per frame
	void Update () 
	{
		if(alignTo && !isAligned)
		{
			Vector3 relativeOffset = alignTo.transform.position;

			if(useExtents)
			{
				relativeOffset += 	Vector3.right * (alignTo.renderer.bounds.extents.x);
			}
			else
			{
				relativeOffset += 	Vector3.right * (alignTo.renderer.bounds.size.x);
			}

			relativeOffset.x += xOffset;
			relativeOffset.y += yOffset;
			relativeOffset.z += zOffset;

			transform.position = relativeOffset;

			if(!alwaysAlign)
			{
				isAligned = true;
			}
		}
	}

}
