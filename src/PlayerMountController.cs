/*
 * Configures the serialized mount object from a RunnerGameModel. Init runs as a coroutine: it
 * swaps the mount's asset by vehicleID and waits for the load to finish. It then hands the new
 * SkeletonAnimation to the mount's LocomotionAnimController, fills MountAttributes from the data
 * model lookup and raises MountSpawnedEvent. GetMountAttributes returns whatever Init last found,
 * or null.
 */
using UnityEngine;
using System.Collections;
using System;
using LocomotionControllerNS;

public class PlayerMountController : MonoBehaviour 
{
	[SerializeField]
	private GameObject mount;
	[SerializeField]
	private LocomotionAnimController mountLocoAnimController;
	
	public Action<GameObject> MountSpawnedEvent;

    // For adding Mount Attributes
    [SerializeField]
    private MountAttributes mountAttributes;

	//this method handles setting up a character's mount to what RunnerGameModel specifies
	public IEnumerator Init(RunnerGameModel model)
	{
		// A null model or a negative vehicleID leaves the mount, its attributes and the event
		// untouched.
		if (model != null && model.vehicleID >= 0)
		{
			mount.name = "" + model.vehicleID;

			// Yielding on the nested coroutine makes the child lookups below run only after the
			// new asset has been loaded.
			yield return StartCoroutine(mount.GetComponent<GRProxy>().ChangeAssetCoroutine("Prefab.prefab", model.vehicleID));
			mountLocoAnimController.SetSkelAnim(mount.GetComponentInChildren<SkeletonAnimation>());

            mountAttributes = mount.GetComponentInChildren<MountAttributes>();
            MountDataModel mountData = DMAccessManager.instance.GetSingle<MountDataModel>(model.vehicleID);
            mountAttributes.SetAttributes(mountData);

			if (MountSpawnedEvent != null)
			{
				MountSpawnedEvent(mount);
			}
		}
	}

    public MountAttributes GetMountAttributes()
    {
        MountAttributes mountAttributes = null;
        // Unity's bool conversion also treats a destroyed MountAttributes as absent, so the caller
        // gets null in that case.
        if(this.mountAttributes)
        {
            mountAttributes = this.mountAttributes;
        }

        return mountAttributes;
    }
}
