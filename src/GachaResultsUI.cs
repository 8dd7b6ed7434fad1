/*
 * Each time this component is enabled, it shows the profile's newest pet: name, new or level-up
 * banner, rarity, level, faction gem, bonuses, ability icon, ability point bar and text. It also
 * sets a 3D view to that pet's id. Values come from the pet's CreatureDataModel and the profile's
 * stored ability points. OnDisable hides the 3D view again.
 */
using UnityEngine;

public class GachaResultsUI : MonoBehaviour
{
	[SerializeField]
	private tk2dTextMesh creatureNameTextMesh;
	[SerializeField]
	private GameObject bannerNew;
	[SerializeField]
	private GameObject bannerLevelUp;
	[SerializeField]
	private tk2dTextMesh rarityTitleTextMesh;
	[SerializeField]
	private tk2dTextMesh rarityTextMesh;
	[SerializeField]
	private tk2dTextMesh levelTitleTextMesh;
	[SerializeField]
	private tk2dTextMesh levelTextMesh;
	[SerializeField]
	private tk2dSprite levelUpArrow;
	[SerializeField]
	private tk2dTextMesh levelTextMeshLevelUp;
	
	
	[SerializeField]	
	private tk2dSprite gemCollectedSprite;
	[SerializeField]
	private tk2dTextMesh gemCollectedTextMesh;
	[SerializeField]
	private tk2dTextMesh goldBonusTextMesh;
	
	[SerializeField]
	private tk2dSprite abilitySprite;
	[SerializeField]
    private tk2dTextMesh abilityPointsTextMesh;
	[SerializeField]
	private tk2dSlicedSprite currentAbilityPointsBar;
	private float maxAbilityPoints;
	private float maxAbilityScale;
	private float minAbilityScale;
	
	[SerializeField]
	private tk2dTextMesh descriptionTextMesh;
	
	public string currentPetId;

	[SerializeField]
	VisualsFromCompiledMetadata visuals;

	private void Awake()
	{
		
		if(currentAbilityPointsBar != null)
		{
			// Awake runs before the first OnEnable, so this reads the bar's full prefab width
			// before OnEnable starts resizing it. The value 69 is the narrowest width the bar is
			// drawn at.
			maxAbilityScale = currentAbilityPointsBar.dimensions.x;		
			minAbilityScale =  69.0f;		
		}
	}

	private void OnEnable ()
	{
		// With no newest pet, or no data model for its id, every view keeps what it last showed.
		if(UserProfileManager.instance.UserProfile.NewestPet == null ||
		   UserProfileManager.instance.UserProfile.NewestPet == string.Empty)
		{
			return;
		}
		
		CreatureDataModel dataPetModel = DMAccessManager.instance.GetSingle<CreatureDataModel>(UserProfileManager.instance.UserProfile.NewestPet);
		
		if(dataPetModel == null) return;
		
		// Above level 1 the pet is shown as levelled up, with the old level taken as level-1. For
		// example, level 4 shows 3, an arrow, then 4.
		if(dataPetModel.level > 1)
		{
			bannerNew.SetActive(false);
			bannerLevelUp.SetActive(true);
		}
		else
		{
			bannerNew.SetActive(true);
			bannerLevelUp.SetActive(false);
		}
		
		if(creatureNameTextMesh != null)
		{
			creatureNameTextMesh.text = dataPetModel.name;
			creatureNameTextMesh.Commit();
		}
		
		if(rarityTextMesh != null)
		{			
			// Each value mesh is placed just right of its title mesh by adding the title's
			// rendered width, so the pair reads as one line.
			rarityTextMesh.transform.position = rarityTitleTextMesh.transform.position + (Vector3.right * rarityTitleTextMesh.renderer.bounds.size.x);	
			rarityTextMesh.text = " " + LocalizationManager.instance.Get(dataPetModel.keyRarity);
			rarityTextMesh.Commit();
		}
		
		if(levelTextMesh != null)
		{
			levelTextMesh.transform.position = levelTitleTextMesh.transform.position + (Vector3.right * levelTitleTextMesh.renderer.bounds.size.x);
			
			if(dataPetModel.level > 1)
			{
				levelTextMesh.text = " " + ((dataPetModel.level - 1));
				levelTextMesh.Commit();
				
				if(levelUpArrow != null)
				{
					levelUpArrow.gameObject.SetActive(true);
					
					float oldArrowY = levelUpArrow.transform.position.y;
					
					// The arrow goes right of the level text by that text's width plus 0.8 arrow
					// widths. The new level text sits half an arrow width further on.
					levelUpArrow.transform.position = levelTextMesh.transform.position + (Vector3.right * (levelTextMesh.renderer.bounds.size.x+(levelUpArrow.renderer.bounds.size.x*0.8f)));
					
					if(levelTextMeshLevelUp != null)
					{
						levelTextMeshLevelUp.gameObject.SetActive(true);
						// This is placed before the arrow's y is restored below, so the new level
						// text takes the level text's y while the arrow keeps its own.
						levelTextMeshLevelUp.transform.position = levelUpArrow.transform.position + (Vector3.right * (levelUpArrow.renderer.bounds.size.x*0.5f));
						levelTextMeshLevelUp.text = " " + dataPetModel.level;
						levelTextMeshLevelUp.Commit();
					}
					
					levelUpArrow.transform.position = new Vector3(levelUpArrow.transform.position.x, oldArrowY, levelUpArrow.transform.position.z);
				}
			}
			else
			{
				if(levelUpArrow != null)
				{
					levelUpArrow.gameObject.SetActive(false);
				}
				
				if(levelTextMeshLevelUp != null)
				{
					levelTextMeshLevelUp.gameObject.SetActive(false);
				}
				
				levelTextMesh.text = " " + dataPetModel.level;
				levelTextMesh.Commit();
			}
		}
		
		if(descriptionTextMesh != null)
		{
			descriptionTextMesh.text = dataPetModel.description;
			
			descriptionTextMesh.Commit();
		}
		
		// Faction values outside 1 to 3, and ability ids outside 1 to 5 further down, leave the
		// sprite unchanged.
		if(gemCollectedSprite != null)
		{
			//1 - Ruby, 2 - Sapphire, 3 - Emerald
			if(dataPetModel.faction == 1)
			{
				gemCollectedSprite.SetSprite("RubyIcon");
			}
			else if(dataPetModel.faction == 2)
			{
				gemCollectedSprite.SetSprite("SapphireIcon");
			}
			else if(dataPetModel.faction == 3)
			{
				gemCollectedSprite.SetSprite("EmeraldIcon");
			}
		}
		
		if(gemCollectedTextMesh != null)
		{
			// A flyingCoinBonus of 1.5 shows as "= 15" followed by the localized points suffix.
			gemCollectedTextMesh.text = "= " + (dataPetModel.flyingCoinBonus*10.0f) + LocalizationManager.instance.Get("ui_shop_pts");
			gemCollectedTextMesh.Commit();
		}
		
		if(goldBonusTextMesh != null)
		{
			// A scoreMultiplier of 1.25 shows as "+ 25" followed by the localized percentage
			// suffix, rounded to the nearest whole number.
			goldBonusTextMesh.text = "+ " + Mathf.RoundToInt((dataPetModel.scoreMultiplier-1.0f)*100.0f) + LocalizationManager.instance.Get("ui_shop_percentage_pts");
			goldBonusTextMesh.Commit();
		}

		if(abilitySprite != null)
		{
			if(dataPetModel.abilityId == 1)
			{
				abilitySprite.SetSprite("Invincible");
			}
			else if(dataPetModel.abilityId == 2)
			{
				abilitySprite.SetSprite("Coinmultiply");
			}
			else if(dataPetModel.abilityId == 3)
			{
				abilitySprite.SetSprite("Warp");
			}
			else if(dataPetModel.abilityId == 4)
			{
				abilitySprite.SetSprite("Magnet");
			}
			else if(dataPetModel.abilityId == 5)
			{
				abilitySprite.SetSprite("IconFever");
			}
		}

		if(currentAbilityPointsBar != null)
		{
			float percentage = ((float)UserProfileManager.instance.UserProfile.GetPetAbilityPointsByID(dataPetModel.id))/((float)dataPetModel.abilityPoints);
			
			percentage = Mathf.Min(1.0f, percentage);
			
			// Width is min + ratio*(max - min), with the ratio capped at 1. For example, a max of
			// 269 with 3 of 6 points gives 0.5*200 + 69 = 169.
			currentAbilityPointsBar.dimensions = new Vector2((percentage*(maxAbilityScale - minAbilityScale)) + minAbilityScale, 
		                                          currentAbilityPointsBar.dimensions.y);
		}
		
		if(currentAbilityPointsBar != null)
		{
			// With no points the bar is hidden outright, not drawn at its minimum width.
			if(UserProfileManager.instance.UserProfile.GetPetAbilityPointsByID(dataPetModel.id) <= 0)
			{
				currentAbilityPointsBar.gameObject.SetActive(false);
			}
			else
			{
				currentAbilityPointsBar.gameObject.SetActive(true);
			}
		}

		if(abilityPointsTextMesh != null)
		{
			int reportedAbilityPoints = UserProfileManager.instance.UserProfile.GetPetAbilityPointsByID(dataPetModel.id);
			// The text is capped at the pet's total, so 8 stored points out of 6 shows "6/6".
			reportedAbilityPoints = Mathf.Min(dataPetModel.abilityPoints, reportedAbilityPoints);
			
			abilityPointsTextMesh.text = reportedAbilityPoints + "/" + dataPetModel.abilityPoints;
		}
	
		currentPetId = dataPetModel.id;
		
		if(visuals)
		{
			visuals.objectId = currentPetId;
			
			visuals.gameObject.SetActive(true);
		}
	}
	
	private void OnDisable ()
	{
		if(visuals)
		{
			visuals.gameObject.SetActive(false);
		}
	}
}
