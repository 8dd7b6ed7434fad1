/*
 * Represents one shop item button. It stores the item's object id, toggles its activated and
 * selected looks through GobStateMachine objects, reads the purchased state from a child object,
 * and holds cloned renderer visuals. Setting the id raises InitializedEvent, which the price, name
 * and bonus displays listen to. Awake resets activated, and each enable reads it back from
 * activatedState's active flag, so the scene object decides the starting look.
 */
using UnityEngine;
using System;

public class ShopButton : MonoBehaviour
{
	[SerializeField] private string objectId;
	[SerializeField] public GobStateMachine activatedStateMachine = null;
	[SerializeField] private GameObject activatedState = null;
	[SerializeField] private bool activated = false;
	[SerializeField] public GobStateMachine selectedStateMachine = null;
	[SerializeField] private GameObject selectedState = null;
	[SerializeField] public GobStateMachine purchasedStateMachine = null;
	[SerializeField] private GameObject purchasedState = null;
	[SerializeField] private GameObject visualMarker = null;
	[SerializeField] private GameObject defaultVisuals = null;
	[SerializeField] private bool hasVisuals = false;
	[SerializeField] private GameObject loadingSpinner = null;
	#region monobehavior callbacks
		private void Awake()
		{
			// Overrides the inspector values of both flags, so AddVisuals is never blocked by a
			// serialized true.
			activated = false;
			hasVisuals = false;
		}
		
		
		private void OnEnable()
		{
			if(activatedState)
				activated = activatedState.activeSelf;
			UpdateActivatedState();
		}
	#endregion
	#region others
		/// <summary>
		/// Invoked by SetObjectId with the new id; listeners get the id, not the button.
		/// </summary>
		public Action<string> InitializedEvent;
		
		public void SetObjectId(string objId)
		{
			objectId = objId;
			if(InitializedEvent != null)
				InitializedEvent(objId);
		}
		
		public bool HasVisuals()
		{
			return hasVisuals;
		}
		
		public void AddVisuals(string objId, Renderer[] renList)
		{
			// Runs once per button: after the first call, hasVisuals blocks later calls even when
			// objId differs.
			if(hasVisuals)
				return;
			for(int i=0;i<renList.Length;i++)
			{
				// Each renderer's object is cloned, named objId, and placed at the marker's origin
				// on its layer with depth scaled to a tenth, e.g. scale (1,1,2) becomes (1,1,0.2).
				GameObject gob = Instantiate(renList[i].gameObject) as GameObject;
				if(gob != null)
				{
					gob.name = objId;
					gob.SetActive(true);
					GameObject visualMark = GetVisualMarker();
					gob.transform.parent = visualMark.transform;
					gob.layer = visualMark.layer;
					gob.transform.localPosition = Vector3.zero;
					gob.transform.localRotation = Quaternion.identity;
					Vector3 gobScale = renList[i].transform.localScale;
					gobScale.z *= 0.1f;
					gob.transform.localScale = gobScale;
				}
			}
			
			// The spinner is hidden once visuals are added, even when renList is empty.
			if(loadingSpinner)
			{
				loadingSpinner.SetActive(false);
			}
			hasVisuals = true;
		}
		
		public string GetObjectId()
		{
			return objectId;
		}
		
		public bool IsActivated()
		{
			return activated;
		}
		
		public void SetIsActivated(bool activate)
		{
			activated = activate;
			UpdateActivatedState();
		}
		
		private void UpdateActivatedState()
		{
			// When activatedState is set, activatedStateMachine is needed too; without
			// activatedState, nothing changes.
			if(activatedState)
			{
				if(activated)
				{
					activatedStateMachine.ChangeState(activatedState);
				}
				else
				{
					activatedStateMachine.ResetState();
				}
			}
		}
		
		public bool IsSelected()
		{
			// Selection is read from the state object itself rather than stored.
			return selectedState!=null && selectedState.activeSelf;
		}
		
		public void SetIsSelected(bool selected)
		{
			if(selectedStateMachine != null)
			{
				if(selected)
				{
					selectedStateMachine.ChangeState(selectedState);
				}
				else
				{
					selectedStateMachine.ResetState();
				}
			}
		}
		
		public bool IsPurchased()
		{
			if(purchasedState != null)
				return purchasedState.activeSelf;
			return false;
		}
		
		public GameObject GetVisualMarker()
		{
			if(visualMarker != null)
				return visualMarker;
			// Falls back to the button's own object when no marker is assigned.
			return gameObject;
		}
		
		public GameObject GetVisuals()
		{
			// Items with no inventory show defaultVisuals when one is set; otherwise the raw
			// visualMarker field is returned, without GetVisualMarker's fallback.
			if(!ShopManager.HasInventory(objectId) && defaultVisuals != null)
			{
				return defaultVisuals;
			}
			return visualMarker;
		}
	#endregion
}
