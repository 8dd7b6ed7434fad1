/*
 * Fills one reward box on the invite-friends screen with a description, a required-invitations
 * label, and either a row of icons or a single metadata-driven visual. The first reward's object
 * type decides which of these is shown. The parent controller passes in its type-to-metadata list
 * through SetMetadataCollection before calling SetItems, because the monument and finish-line
 * branches look up their Transform group in that list.
 */
using System.Collections.Generic;
using UnityEngine;

public class FacebookInviteFriendsItemRewardUIController : MonoBehaviour {

	[SerializeField] private tk2dTextMesh rewardDescription;
	[SerializeField] private tk2dTextMesh rewardRequiredInvitations;
	[SerializeField] private GameObject itemListContainer;
	[SerializeField] private GameObject itemSpritePrefab;
	[SerializeField] private VisualsFromCompiledMetadata creatureVisual;
	/// <summary>
	/// Pairs reward item types with metadata group Transforms. SetMetadataCollection replaces the
	/// whole list, so these serialized entries count only when that call is not made.
	/// </summary>
	[SerializeField] private List<FacebookInviteFriendsUIController.MetadataCollection> metadataCollection = new List<FacebookInviteFriendsUIController.MetadataCollection>();

	private Vector3 creatureVisualPosition = new Vector3(13, -6, -0.1f);
	private float ITEM_X_OFFSET = 61;

	private void Awake () {
	}

	public void SetRewardDescription (string value) {
		// Null or empty text leaves the label as it is. This is the case when the parent passes
		// string.Empty for values starting with "0", so the prefab text stays. Commit pushes the
		// new text to the mesh.
		if (rewardDescription != null && !string.IsNullOrEmpty(value)) {
			rewardDescription.text = value;
			rewardDescription.Commit();
		}
	}

	public void SetRequiredInvitations (string value) {
		// Any string is accepted here, including the blank padding the parent sends for thresholds
		// of 1 or below.
		if (rewardRequiredInvitations != null) {
			rewardRequiredInvitations.text = value;
		}
	}

	public void SetItems (List<RewardDataModel> rewardItems) {
		// A null or empty list leaves the box with no items.
		if (rewardItems != null && rewardItems.Count > 0) {
			// Only the first reward's objectType is checked. Item and Energy lists get one icon
			// per reward, while Monument and FinishLine show only the first reward through
			// creatureVisual.
			switch ( rewardItems[0].objectType) {
				case (int) RewardInfo.RewardItemType.Item:
					CreateItemList (rewardItems);
					break;
				case (int) RewardInfo.RewardItemType.Monument:
					// If no metadata entry matches the type, GetMetadataGroup logs a warning and
					// this assigns a null group.
					CreateVisualFromMetadata (rewardItems[0], GetMetadataGroup (rewardItems[0].objectType));
					break;
				case (int) RewardInfo.RewardItemType.FinishLine:
					CreateVisualFromMetadata (rewardItems[0], GetMetadataGroup (rewardItems[0].objectType));
					break;
				case (int) RewardInfo.RewardItemType.Energy:
					CreateItemList  (rewardItems);
					break;
				default:
					Log.Warning ("FB-Invite. No reward handler for type: " + rewardItems[0].objectType);
					break;
			}
		}
	}

	public void SetMetadataCollection (List<FacebookInviteFriendsUIController.MetadataCollection> metadataCollection) {
		this.metadataCollection = metadataCollection;
	}

	/// <summary>
	/// Each icon keeps the prefab's spawn position, moved right by ITEM_X_OFFSET per icon before it.
	/// </summary>
	private void CreateItemList (List<RewardDataModel> rewardItems) {
		for (int i = 0; i < rewardItems.Count; i++) {
			GameObject iconInstance = Instantiate (itemSpritePrefab) as GameObject;
			FacebookInviteFriendsRewardIcon iconController = iconInstance.GetComponent<FacebookInviteFriendsRewardIcon>();
			iconController.SetRewardItem (rewardItems[i]);
			iconInstance.transform.parent = itemListContainer.transform;
			// For example, with the offset at 61, the third icon (i = 2) moves 122 units right.
			iconInstance.transform.localPosition += Vector3.right * (ITEM_X_OFFSET * i);
		}
	}

	private void CreateCreatureItem (RewardDataModel reward) {
		if (creatureVisual != null) {
			creatureVisual.metaDataGroup = GetMetadataGroup(reward.objectType);
			creatureVisual.objectId = "" + reward.objectId;
			creatureVisual.gameObject.SetActive(true);
		}
	}

	private void CreateVisualFromMetadata (RewardDataModel reward, Transform metadataGroup) {
		if (creatureVisual != null) {
			creatureVisual.metaDataGroup = metadataGroup;
			creatureVisual.objectId = "" + reward.objectId;
			creatureVisual.gameObject.SetActive(true);
		}
	}

	private Transform GetMetadataGroup (int itemType) {
		// Linear search that returns the first entry whose type matches.
		for (int i = 0; i < metadataCollection.Count; i++) {
			if (itemType == (int) metadataCollection[i].rewartItemType) {
				return metadataCollection[i].metadataGroup;
			}
		}
		Log.Warning ("FB-Invite. No reward handler for type: " + itemType);
		return null;
	}
}
