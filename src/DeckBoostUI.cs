using UnityEngine;

/// <summary>
/// Fills the deck boost panel on enable. For each selected pet it adds up the score bonus and the
/// flying-coin bonus of the pet's faction, and it shows the pet's ability icon and duration. It
/// then writes the totals into the text meshes and reports the deck to AnalyticsSender. The ability
/// slots are matched by the pet's index in SelectedPets, so both slot arrays must be at least as
/// long as SelectedPets. A pet whose model lookup returns null adds nothing and leaves its slot
/// blank.
/// </summary>
public class DeckBoostUI : MonoBehaviour {

	[SerializeField]tk2dTextMesh baseScoreValueTextMesh = null;
	[SerializeField]tk2dTextMesh redGhostCoinValueTextMesh = null;
	[SerializeField]tk2dTextMesh blueGhostCoinValueTextMesh = null;
	[SerializeField]tk2dTextMesh greenGhostCoinValueTextMesh = null;
	[SerializeField]tk2dTextMesh[] petAbilityValues = null;
	
	[SerializeField]tk2dSprite[] petAbilitySprites = null;
	[SerializeField]GameObject itemMetaDataList = null;
	
	void OnEnable()
	{
		UserProfile userProfile = Singleton<UserProfileManager>.instance.UserProfile;
		
		// Get pet boosts
		float baseScoreValue = 0f;
		float redGhostCoin = 0f;
		float blueGhostCoin = 0f;
		float greenGhostCoin = 0f;

		// Analytics
		int petPairType = 0;
		int petPairConfigId = 0;
		string mountType = string.Empty;
		int mountLevel = 0;
		string petSlot1 = "0";
		int petSlot1Level = 0;		
		string petSlot2 = "0";
		int petSlot2Level = 0;
		string petSlot3 = "0";
		int petSlot3Level = 0;
		string petSlot4 = "0";
		int petSlot4Level = 0;	
		int currentLower = 0;
		int currentMiddle = 0;
		int currentUpper = 0;
		int opsId = 0;

		int petSlotIndex = 1;
		
		// Every slot is cleared first so that slots without a pet stay empty.
		for (int i = 0; i < petAbilityValues.Length; i++)
		{
			petAbilityValues[i].text = string.Empty;
		}
		
		for(int i = 0; i < petAbilitySprites.Length; i++)
		{
			petAbilitySprites[i].gameObject.SetActive(false);
		}
		
		// Count number of species for each pet equipped
		for(int i = 0; i < userProfile.SelectedPets.Length; i++)
		{
			string petItemID	= userProfile.SelectedPets[i];
			CreatureDataModel petModel = Singleton<DMAccessManager>.instance.GetSingle<CreatureDataModel>(petItemID);
			
			if (petModel != null)
			{
				// Adds each pet's bonus above 1; multipliers of 1.2 and 1.3 give 0.5, which is
				// shown as " +50%".
				baseScoreValue += (petModel.scoreMultiplier - 1f);

				// Net result due to unit conversion issues
				switch((CreatureFaction.Type)petModel.faction)
				{
				case CreatureFaction.Type.Blue:
					// A flyingCoinBonus of 0.5 adds 5 to this faction's total.
					blueGhostCoin += (petModel.flyingCoinBonus * 10f);
					break;
				case CreatureFaction.Type.Green:
					greenGhostCoin += (petModel.flyingCoinBonus * 10f);
					break;
				case CreatureFaction.Type.Red:
					redGhostCoin += (petModel.flyingCoinBonus * 10f);
					break;
				}

				// Analytics
				switch(petSlotIndex++)
				{
				// petSlotIndex advances only for pets with a model, so those pets fill analytics
				// slots 1 to 4 in order, and a fifth is not reported.
				case 1:
					petSlot1 = petItemID;
					petSlot1Level = petModel.level;
					break;
				case 2:
					petSlot2 = petItemID;
					petSlot2Level = petModel.level;
					break;
				case 3:
					petSlot3 = petItemID;
					petSlot3Level = petModel.level;
					break;
				case 4:
					petSlot4 = petItemID;
					petSlot4Level = petModel.level;
					break;
				}

				// Magnet pets get no duration text; an abilityValue of 50 shows as "5s".
				if(petAbilityValues[i] != null && petModel.abilityId != (int)PetLogicController.Ability.Magnet)
				{
					petAbilityValues[i].text = petModel.abilityValue/10f + "s";
				}
				
				if(petAbilitySprites[i] != null)
				{
					// An ability without a case leaves the sprite inactive from the clearing loop.
					switch((PetLogicController.Ability)petModel.abilityId)
					{
					case PetLogicController.Ability.Nothing:
						petAbilitySprites[i].gameObject.SetActive(false);
						break;
					case PetLogicController.Ability.Invincible:
						petAbilitySprites[i].gameObject.SetActive(true);
						petAbilitySprites[i].SetSprite("Invincible");
						break;
					case PetLogicController.Ability.Multiplier:
						petAbilitySprites[i].gameObject.SetActive(true);
						petAbilitySprites[i].SetSprite("Coinmultiply");
						break;
					case PetLogicController.Ability.Warp:
						petAbilitySprites[i].gameObject.SetActive(true);
						petAbilitySprites[i].SetSprite("Warp");
						break;
					case PetLogicController.Ability.Magnet:
						petAbilitySprites[i].gameObject.SetActive(true);
						petAbilitySprites[i].SetSprite("Magnet");
						break;
					case PetLogicController.Ability.Fever:
						petAbilitySprites[i].gameObject.SetActive(true);
						petAbilitySprites[i].SetSprite("IconFever");
						break;
					
					}
				}
			}
		}
		
		// The summed fraction is scaled by 100 and rounded to a whole percent.
		baseScoreValueTextMesh.text = " +" + Mathf.RoundToInt(baseScoreValue * 100) + "%";
		baseScoreValueTextMesh.Commit();
		
		// Coin totals are rounded to whole numbers and followed by the localized "ui_shop_pts"
		// text.
		redGhostCoinValueTextMesh.text = "" + Mathf.RoundToInt(redGhostCoin) + Singleton<LocalizationManager>.instance.Get("ui_shop_pts");
		redGhostCoinValueTextMesh.Commit();
		
		blueGhostCoinValueTextMesh.text = "" + Mathf.RoundToInt(blueGhostCoin) + Singleton<LocalizationManager>.instance.Get("ui_shop_pts");
		blueGhostCoinValueTextMesh.Commit();
		
		greenGhostCoinValueTextMesh.text = "" +  Mathf.RoundToInt(greenGhostCoin) + Singleton<LocalizationManager>.instance.Get("ui_shop_pts");
		greenGhostCoinValueTextMesh.Commit();

		mountType = userProfile.SelectedMount;
		
		// An unset mount is reported as "0", like an empty pet slot.
		if(string.IsNullOrEmpty(mountType))
		{
			mountType = "0";
		}

		AnalyticsSender.CurrentDeckInfo(petPairType, petPairConfigId, mountType, mountLevel,
			petSlot1, petSlot1Level, petSlot2, petSlot2Level, petSlot3, petSlot3Level, petSlot4, petSlot4Level,
			baseScoreValue, currentLower, currentMiddle, currentUpper, opsId);
	}
}
