/*
 * Shows one reward icon by choosing a sprite collection and a sprite name from the reward's object
 * id. Only the three ids in ItemId are recognised.
 */
using UnityEngine;

public class FacebookInviteFriendsRewardIcon : MonoBehaviour {

	[SerializeField] private tk2dSpriteCollectionData spriteCollectionData;
	[SerializeField] private tk2dSpriteCollectionData mapSpriteCollectionData;
	private tk2dSpriteCollectionData selectedCollection;

	public class ItemId {
		public const int ENERGY = 0;
		public const int TORNADO = 4000101;
		public const int SHIELD = 4000102;
	}

	public void SetRewardItem (RewardDataModel reward) {
		// SetCollection has to run first, because SetSprite reads the selectedCollection it
		// assigns. An unrecognised id leaves the earlier collection in place and gives a null
		// sprite name.
		SetCollection (reward.objectId);
		SetSprite (GetSpriteName (reward.objectId));
	}

	private void SetSprite (string spriteName) {
		tk2dSprite sprite = this.gameObject.GetComponent<tk2dSprite>();
		sprite.SetSprite (selectedCollection, spriteName);
	}

	private void SetCollection (int objectId) {
		switch (objectId) {
			case ItemId.SHIELD:
				// Shield and tornado both use the map collection and share one sprite.
				selectedCollection = mapSpriteCollectionData;
				break;
			case ItemId.TORNADO:
				selectedCollection = mapSpriteCollectionData;
				break;
			case ItemId.ENERGY:
				selectedCollection = spriteCollectionData;
				break;
		}
	}

	private string GetSpriteName (int objectId) {
		switch (objectId) {
			case ItemId.SHIELD:
				return "InviteShieldTornado";
			case ItemId.TORNADO:
				return "InviteShieldTornado";
			case ItemId.ENERGY:
				return "CurrencyEnergy";
		}
		return null;
	}
}
