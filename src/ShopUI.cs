/*
 * Builds a scrollable shop with one button for each child object under metaDataGroup, lays the
 * buttons out in a single row or a two-row zigzag, and drives the buy, select and purchase popups
 * through one shared GobStateMachine. Buttons are created lazily: OnEnable schedules
 * CheckToAddNewButtons, which adds buttons for new metadata children and, if any were added,
 * re-sorts and re-positions every button and refreshes the detail panel. Each button's
 * ChangeStateRequestDelegate components report to OnChangeStateRequest, which makes that button
 * the only activated one, opens popups and fills the detail panel from its data model. Mount and
 * pet choices are written back through SessionManager, and static ShopManager events are
 * subscribed in Awake and removed in OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Most of the component's state lives in shopButtons. A button's "activated" flag marks the one
/// whose details and popups are shown, and the popup and detail methods act on the first activated
/// button they find. Its "selected" flag marks an equipped mount or pet.
/// </summary>
public class ShopUI : MonoBehaviour {
	[SerializeField] private GameObject shopButtonPrefab;
	[SerializeField] private tk2dUIScrollableArea scrollableArea;	
	[SerializeField] private GameObject offsetMarkerFirst;
	[SerializeField] private GameObject offsetMarkerSecond;
	/// <summary>
	/// Serialized, but Awake overwrites it with the distance between the two offset markers. Each
	/// laid-out column sits one multiple of this vector further along.
	/// </summary>
	[SerializeField] private Vector3 buttonOffset;
	/// <summary>
	/// Serialized, but AddButtonsToScrollableArea resets it to 0 and recounts it as the number of
	/// laid-out columns.
	/// </summary>
	[SerializeField] private int numButtons;
	/// <summary>
	/// Width of one column in content-length units. A value of zero or less makes Awake use the x
	/// part of buttonOffset instead.
	/// </summary>
	[SerializeField] private float buttonWidth;
	
	// Vertical Offset is optional
	[SerializeField] private GameObject offsetMarkerColumn;
	/// <summary>
	/// Distance from the first marker to the column marker. It is only set when offsetMarkerColumn
	/// exists, and it pushes every second button downward in the zigzag layout.
	/// </summary>
	private float verticalOffset;
	
	[SerializeField] private GobStateMachine popupStateMachine;
	
	[SerializeField] private GameObject buyPopupState;
	[SerializeField] private GameObject buyPremiumPopupState;
	[SerializeField] private GameObject buyButtonStandard;
	[SerializeField] private GameObject buyButtonPremium;
	/// <summary>
	/// Price label inside whichever buy button, standard or premium, ShowBuyPopup last activated.
	/// </summary>
	private tk2dTextMesh buyButtonTextMesh;
	
	[SerializeField] private GameObject selectPopupState;
	[SerializeField] private GameObject selectButton;
	
	[SerializeField] private GameObject purchasePopupState;
	[SerializeField] private GameObject cannotPurchasePopupState;
	
	[SerializeField] private tk2dTextMesh selectedNameTextMesh;
	[SerializeField] private tk2dTextMesh selectedLevelTextMesh;
	[SerializeField] private tk2dTextMesh selectedRarityTextMesh;
	[SerializeField] private tk2dTextMesh selectedDescriptionTextMesh;
	[SerializeField] private tk2dSprite selectedAbilitySprite;
	[SerializeField] private tk2dSprite selectedGemBonusSprite;
	[SerializeField] private tk2dTextMesh selectedGemBonusTextMesh;
	[SerializeField] private tk2dTextMesh selectedGoldBonusTextMesh;
	[SerializeField] private tk2dTextMesh selectedAbilityPointsTextMesh;
	[SerializeField] private tk2dTextMesh selectedPriceTextMesh;
	
	[SerializeField] private GameObject selectedInflatedPrefabMarker;
	[SerializeField] private float selectedInflatedPrefabScale = 0.33f;
	/// <summary>
	/// The single preview instance shown at the inflated-prefab marker. ChangeDetailVisuals
	/// destroys it before creating the next one.
	/// </summary>
	private GameObject selectedVisuals;
	
	[SerializeField] private GameObject upgradeAccountPopup;
	
	[SerializeField] private tk2dSlicedSprite currentAbilityPoints;
	/// <summary>
	/// Width bounds for the ability-point bar. UpdateDetailInfo maps the owned/maximum ratio
	/// linearly between minAbilityScale and maxAbilityScale.
	/// </summary>
	private float maxAbilityPoints;
	private float maxAbilityScale;
	private float minAbilityScale;
	
	[SerializeField] private MetadataListCompiler metaDataCompiler;
	[SerializeField] private GameObject metaDataGroup;
	/// <summary>
	/// Serialized, but Awake replaces it with an empty list, so every entry comes from
	/// AddNewButtons.
	/// </summary>
	[SerializeField] private List<ShopButton> shopButtons;
	[SerializeField] private bool centerOnZero;
	private string notificationEnoughPetsTitle = string.Empty;
	private string notificationEnoughPetsMessage = string.Empty;
	/// <summary>
	/// Localization keys for the "too many pets selected" popup. Awake resolves them into the two
	/// fields above.
	/// </summary>
	private string NOTIFICATION_ENOUGH_PETS_TITLE = "ui_creature_select_err_title";
	private string NOTIFICATION_ENOUGH_PETS_MESSAGE = "ui_creature_select_err_text";
	
	
	void Awake()
	{
		shopButtons = new List<ShopButton>();
		// Only the offset in the x/y plane is kept. Zeroing z stops button depth from drifting as
		// the column index grows.
		buttonOffset = offsetMarkerSecond.transform.position - offsetMarkerFirst.transform.position;
		buttonOffset.z = 0;
		
		if(buttonWidth <= 0)
		{
			buttonWidth = buttonOffset.x;
		}
			
		if(offsetMarkerColumn != null)
		{
			verticalOffset = Vector3.Distance(offsetMarkerFirst.transform.position, offsetMarkerColumn.transform.position);
		}
		
		if(popupStateMachine)
		{
			// Starts with no popup open.
			popupStateMachine.ResetState();
		}
		
		if(scrollableArea)
		{
			// The content length stays at zero until the first layout pass sets it.
			scrollableArea.ContentLength = 0;
		}
		
		notificationEnoughPetsTitle = LocalizationManager.instance.Get(NOTIFICATION_ENOUGH_PETS_TITLE);
		notificationEnoughPetsMessage = LocalizationManager.instance.Get(NOTIFICATION_ENOUGH_PETS_MESSAGE);
		
		// Visuals may still be compiling when a button is first created. This event lets
		// UpdateButtonVisuals attach renderers once that object is ready.
		metaDataCompiler.FinishedCompilingObjectEvent += OnFinishObjectCompile;
		
		// These are static events, so they must be removed in OnDestroy. If they were not,
		// ShopManager would keep calling a destroyed component.
		ShopManager.PurchaseRequestSuccessAction += OnShopPurchaseSuccess;
		ShopManager.AddResultGachaPetAction += OnAddGachaResultPet;
		ShopManager.CloseResultGachaPetAction += OnCloseGachaCreaturePopup;
		
		if(currentAbilityPoints != null)
		{
			// The bar's designed full width becomes the upper bound of the ability bar.
			maxAbilityScale = currentAbilityPoints.dimensions.x; // This value can only get smaller than the default.
			minAbilityScale = 69; // This value can only get smaller than the max.
		}
	}
	
	void OnDestroy()
	{
		// Drops a CheckToAddNewButtons call that OnEnable scheduled but has not yet run, so it
		// cannot fire after destruction.
		CancelInvoke("CheckToAddNewButtons");
		
		metaDataCompiler.FinishedCompilingObjectEvent -= OnFinishObjectCompile;
		
		ShopManager.PurchaseRequestSuccessAction -= OnShopPurchaseSuccess;
		ShopManager.AddResultGachaPetAction -= OnAddGachaResultPet;
		ShopManager.CloseResultGachaPetAction -= OnCloseGachaCreaturePopup;
		
		// Removes this component's handler from every button's ChangeStateRequestDelegate. A
		// button that is already destroyed is skipped.
		for(int buttonIndex = 0; buttonIndex < shopButtons.Count; buttonIndex++)
		{	
			if(shopButtons[buttonIndex] == null ||
				shopButtons[buttonIndex].gameObject == null)
			{
				continue;
			}
			else
			{
				ChangeStateRequestDelegate[] changeStateRequestDelegates = shopButtons[buttonIndex].gameObject.GetComponents<ChangeStateRequestDelegate>();
				for(int delegateIndex = 0; delegateIndex < changeStateRequestDelegates.Length; delegateIndex++)
				{
					changeStateRequestDelegates[delegateIndex].ChangeStateRequestEvent -= OnChangeStateRequest;
				}
			}
		}
	}
	
	/// <summary>
	/// Walks the metadata children and treats each child's GameObject name as its object id. It
	/// creates a button for every id that no existing button uses. Returns true if at least one
	/// button was added, which tells the caller that a re-layout is needed.
	/// </summary>
	private bool AddNewButtons()
	{
		bool shouldCompleteFunction = false;
		
		foreach(Transform metaData in metaDataGroup.transform)
		{
			string metaDataObjectId = metaData.gameObject.name;
			bool bObjectIdFound = false;
			
			ShopButton shopButtonObject = null;
			// Linear search by id. With n buttons and m metadata children this costs about n*m id
			// comparisons.
			for(int i=0; i<shopButtons.Count; i++)
			{
				if(shopButtons[i].GetObjectId() == metaDataObjectId)
				{
					bObjectIdFound = true;
					break;
				}
			}
			
			// found, don't add new button
			if(bObjectIdFound)
			{
				continue;
			}
			else
			{
				// A new button is not parented here. It stays at the scene root until
				// AddButtonsToScrollableArea or ClearScrollableArea parents it.
				GameObject shopButton = Instantiate(shopButtonPrefab, Vector3.zero, Quaternion.identity) as GameObject;
				// The object ends up named "<prefab name>_<object id>". For example, a prefab
				// "ShopButton" and id "123" give "ShopButton_123".
				shopButton.name = shopButton.name.Replace("(Clone)", string.Empty);
				shopButton.name = shopButton.name + "_" + metaDataObjectId;
				
				shopButtonObject = shopButton.GetComponent<ShopButton>();
				// The button is added to the list before it is wired up, so the duplicate check
				// above sees it if the same name appears again later in the loop.
				shopButtons.Add(shopButtonObject);
				
				ChangeStateRequestDelegate[] changeStateRequestDelegates = shopButtonObject.GetComponents<ChangeStateRequestDelegate>();
				for(int delegateIndex = 0; delegateIndex < changeStateRequestDelegates.Length; delegateIndex++)
				{
					// Every state-request component on the button reports to this shop. OnDestroy
					// undoes these subscriptions.
					changeStateRequestDelegates[delegateIndex].ChangeStateRequestEvent += OnChangeStateRequest;
				}
				
				ShopButtonBuyRequest shopButtonBuyRequest = shopButtonObject.gameObject.GetComponent<ShopButtonBuyRequest>();
				if(shopButtonBuyRequest)
				{
					shopButtonBuyRequest.SetShop(this.gameObject);
				}
				
				shopButtonObject.SetObjectId(metaDataObjectId);
				
				// The metadata may not have renderers yet. In that case the button stays without
				// visuals until OnFinishObjectCompile retries.
				SetButtonVisuals(metaData, shopButtonObject);
				
				shouldCompleteFunction = true;
			}
			
		}
		
		return shouldCompleteFunction;
	}
	
	private void SetButtonVisuals(Transform metaData, ShopButton shopButton)
	{
		// Visuals are attached only once. A button that already has visuals is never updated again
		// from its metadata.
		if(!shopButton.HasVisuals())
		{
			// Passing true includes renderers on inactive children.
			Renderer[] renderers = metaData.GetComponentsInChildren<Renderer>(true);
			
			if(renderers.Length > 0)
			{
				shopButton.AddVisuals(metaData.gameObject.name, renderers);
			}
		}
	}
	
	/// <summary>
	/// Finds the button with this id and the metadata child of the same name, and retries attaching
	/// visuals. It returns after the first match, and does nothing if either side is missing.
	/// </summary>
	private void UpdateButtonVisuals(string objectId)
	{
		for(int i=0; i<shopButtons.Count; i++)
		{
			if(shopButtons[i].GetObjectId() == objectId)
			{
				foreach(Transform metaData in metaDataGroup.transform)
				{
					if(metaData.gameObject.name == objectId)
					{	
						SetButtonVisuals(metaData, shopButtons[i]);
						return;
					}
				}
			}
		}
	}
	
	
	/// <summary>
	/// Reactivates every button, including those hidden by the last layout, and moves it back under
	/// this object. This empties the scroll container so the next layout pass can decide afresh
	/// what to show.
	/// </summary>
	private void ClearScrollableArea()
	{
		foreach(ShopButton shopButton in shopButtons)
		{
			shopButton.gameObject.SetActive(true);
			shopButton.transform.parent = this.gameObject.transform;
		}
	}
	
	/// <summary>
	/// Re-sorts all buttons, decides which are visible and which one is activated or selected, and
	/// positions the visible ones. It then sets the scroll content length and can re-centre the
	/// scroll area. firstActivatedMount is shared by the mount, pet and item branches, so it is
	/// consumed by the first visible button of any of those kinds in sorted order.
	/// </summary>
	private void AddButtonsToScrollableArea()
	{
		ClearScrollableArea();
		
		numButtons = 0;
		scrollableArea.ContentLength = 0;
		Vector3 currentButtonOffset = offsetMarkerFirst.transform.position;
		int currentButtonLoopIndex = 0;
		bool firstActivatedMount = true;
		
		string newestPetId = Singleton<UserProfileManager>.instance.UserProfile.NewestPet;
		string selectedMountId = Singleton<UserProfileManager>.instance.UserProfile.SelectedMount;
		
		// Sort list in order of creature Id.
		shopButtons.Sort(delegate(ShopButton x, ShopButton y)
		{
			string lhsObjectId = x.GetObjectId();
			string rhsObjectId = y.GetObjectId();
			
			int lhsNum = 0;
			int rhsNum = 0;
			
			if(ShopManager.IsPet(lhsObjectId) && ShopManager.IsPet(rhsObjectId))
			{
				CreatureDataModel lhs = Singleton<DMAccessManager>.instance.GetSingle<CreatureDataModel>(lhsObjectId);
				lhsNum = lhs.displayOrder;
				CreatureDataModel rhs = Singleton<DMAccessManager>.instance.GetSingle<CreatureDataModel>(rhsObjectId);
				rhsNum = rhs.displayOrder;
			}
			else if(ShopManager.IsMount(lhsObjectId) && ShopManager.IsMount(rhsObjectId))
			{
				lhsNum = ShopManager.GetPrice(lhsObjectId);
				rhsNum = ShopManager.GetPrice(rhsObjectId);
			}
			else if(ShopManager.IsItem(lhsObjectId) && ShopManager.IsItem(rhsObjectId))
			{
				lhsNum = ShopManager.GetPrice(lhsObjectId);
				if(ShopManager.IsPaymentPremium(lhsObjectId))
				{
					// This puts all standard items before premium ones, and orders standard items
					// from dearest to cheapest. For example, standard prices 50 and 100 and a
					// premium price of 5 give keys -50, -100 and 5000, so the order is 100, 50,
					// then premium.
					lhsNum *= 1000;
				}
				else
				{
					lhsNum *= -1;
				}
				
				rhsNum = ShopManager.GetPrice(rhsObjectId);
				if(ShopManager.IsPaymentPremium(rhsObjectId))
				{
					rhsNum *= 1000;
				}
				else
				{
					rhsNum *= -1;
				}
			}
			else
			{
				lhsNum = Convert.ToInt32(x.GetObjectId());
				rhsNum = Convert.ToInt32(y.GetObjectId());
			}
			
			return lhsNum.CompareTo(rhsNum);
		});
		
		// Add to container
		foreach(ShopButton shopButton in shopButtons)
		{
			string objectId = shopButton.GetObjectId();
			bool shouldEnableButton = true;
			
			// A mount is shown if it is owned and no higher level of the same base type is owned.
			// An unowned mount is shown only if it is level 1 and no higher level of its base type
			// is owned. For example, owning only the level-2 mount of a base type hides its
			// level-1 and level-3 buttons and shows level 2.
			if(ShopManager.IsMount(objectId))
			{
				shopButton.SetIsSelected(false);
				
				int baseType = ShopManager.GetBaseType(objectId);
				int level = ShopManager.GetLevel(objectId);
				shouldEnableButton = false;
				
				bool foundObject = false;
				bool foundBaseTypeHigherLevel = false;
				
				for(int mountIndex = 0; mountIndex < Singleton<UserProfileManager>.instance.UserProfile.Mounts.Length; mountIndex++)
				{
					string mountObjectId = Singleton<UserProfileManager>.instance.UserProfile.Mounts[mountIndex];
					
					if(objectId == mountObjectId)
					{
						// Show edit state if purchased
						foundObject = true;
						continue;
					}
					else
					{
						int mountBaseType = ShopManager.GetBaseType(mountObjectId);
						int mountLevel = ShopManager.GetLevel(mountObjectId);						
						
						if(baseType == mountBaseType && level < mountLevel)
						{
							// Discard self if purchased counter part is found.
							foundBaseTypeHigherLevel = true;
						}
					}
				}
				
				if(!foundObject && !foundBaseTypeHigherLevel)
				{
					// Show buy state only if it's at level 1
					shouldEnableButton = (ShopManager.GetLevel(objectId) == 1);
				}
				
				if(foundObject && foundBaseTypeHigherLevel)
				{
					Singleton<UserProfileManager>.instance.UserProfile.DeselectPet(objectId);
				}
				
				shopButton.SetIsActivated(false);
				
				if(shouldEnableButton || (foundObject && !foundBaseTypeHigherLevel))
				{
					shouldEnableButton = true;
					
					// The first visible mount in sorted order becomes the activated button.
					if(firstActivatedMount)
					{
						shopButton.SetIsActivated(true);
						firstActivatedMount = false;
					}
					
					if(string.IsNullOrEmpty(selectedMountId) && firstActivatedMount)
					{
						shopButton.SetIsActivated(true);
						firstActivatedMount = false;
					}
					else if(selectedMountId == objectId)
					{
						// The mount saved as selected in the profile gets its selected look.
						shopButton.SetIsSelected(true);
					}
				}
			}
			else if(ShopManager.IsPet(objectId))
			{
				shopButton.SetIsSelected(false);
				
				int baseType = ShopManager.GetBaseType(objectId);
				int level = ShopManager.GetLevel(objectId);
				shouldEnableButton = false;
				
				bool foundObject = false;
				bool foundBaseTypeHigherLevel = false;
				
				// Uses the same ownership and level rules as the mount branch, applied to the
				// profile's Pets entries.
				for(int petIndex = 0; petIndex < Singleton<UserProfileManager>.instance.UserProfile.Pets.Length; petIndex++)
				{
					string petObjectId = Singleton<UserProfileManager>.instance.UserProfile.Pets[petIndex].Id;
					
					if(objectId == petObjectId)
					{
						// Show edit state if purchased
						foundObject = true;
						continue;
					}
					else
					{
						int petBaseType = ShopManager.GetBaseType(petObjectId);
						int petLevel = ShopManager.GetLevel(petObjectId);						
						
						if(baseType == petBaseType && level < petLevel)
						{
							// Discard self if purchased counter part is found.
							foundBaseTypeHigherLevel = true;
						}
					}
				}
				
				if(!foundObject && !foundBaseTypeHigherLevel)
				{
					// Show buy state only if it's at level 1
					shouldEnableButton = (ShopManager.GetLevel(objectId) == 1);
				}
				
				if(foundObject && foundBaseTypeHigherLevel)
				{
					Singleton<UserProfileManager>.instance.UserProfile.DeselectPet(objectId);
				}
				
				shopButton.SetIsActivated(false);
				
				if(shouldEnableButton || (foundObject && !foundBaseTypeHigherLevel))
				{
					shouldEnableButton = true;
					
					// With no newest pet recorded, the first visible pet is activated as long as
					// nothing has been activated yet. Otherwise the newest pet is activated, even
					// if another button already is.
					if(string.IsNullOrEmpty(newestPetId) && firstActivatedMount)
					{
						shopButton.SetIsActivated(true);
						firstActivatedMount = false;
					}
					else if(objectId == newestPetId)
					{
						shopButton.SetIsActivated(true);
					}
  				
					// The pet is marked selected if its id appears anywhere in the profile's
					// SelectedPets.
					for(int selectedPetIndex = 0; selectedPetIndex < Singleton<UserProfileManager>.instance.UserProfile.SelectedPets.Length; selectedPetIndex++)
					{
						if(objectId == Singleton<UserProfileManager>.instance.UserProfile.SelectedPets[selectedPetIndex])
						{
							shopButton.SetIsSelected(true);
						}
					}
				}
			}
			else if(ShopManager.IsItem(objectId))
			{
				// An item that is still locked is always hidden. An unlocked item is shown only if
				// its id is in the fixed list for the current stage kind.
				if(ShopManager.IsUnlockedAfterMissionReached(objectId))
				{
					// Check if the current level is a boss
					if(MissionManager.Instance && MissionManager.IsMissionBossLevel())
					{
						// Only show doublers available during boss stages
						if(objectId == "4000102" || objectId == "4000104")
						{
							shouldEnableButton = true;
							
							shopButton.SetIsActivated(false);
							
							if(firstActivatedMount)
							{
								shopButton.SetIsActivated(true);
								firstActivatedMount = false;
							}	
						}
						else
						{
							shouldEnableButton = false;
						}
					}
					else
					{
						// Only show non-boss stage items here
						if(objectId == "4000101" ||
						   objectId == "4000102" ||
						   objectId == "4000105")
						{
							shouldEnableButton = true;
							
							shopButton.SetIsActivated(false);
							
							if(firstActivatedMount)
							{
								shopButton.SetIsActivated(true);
								firstActivatedMount = false;
							}
						}
						else
						{
							shouldEnableButton = false;
						}
					}
				}
				else
				{
					shouldEnableButton = false;
				}
			}
			else
			{
				// An object id that is none of mount, pet or item is always shown and always
				// activated. Because of this, several buttons can be activated at once.
				shopButton.SetIsActivated(true);
			}
			
			// A hidden button stays in shopButtons but is deactivated. It remains under this
			// object after ClearScrollableArea, so it never enters the scroll container.
			if(!shouldEnableButton)
			{
				// Don't draw objects that are valid but shouldn't be shown.
				shopButton.gameObject.SetActive(false);
				continue;
			}
			else
			{
				// Draw depending on axis
				if(offsetMarkerColumn == null) // Draw only one dimension!
				{
					currentButtonOffset = offsetMarkerFirst.transform.position + (numButtons * buttonOffset);
				}
				else // Draw zig zag always assuming vertical!
				{
					// In zigzag mode numButtons counts finished columns, so buttons at loop
					// indexes 0 and 1 share column 0, indexes 2 and 3 share column 1, and so on.
					// The odd index in each pair is lowered by verticalOffset.
					currentButtonOffset = offsetMarkerFirst.transform.position + (numButtons * buttonOffset);
					
					if(offsetMarkerColumn != null && (currentButtonLoopIndex & 1) != 0)
					{
						currentButtonOffset += Vector3.down*verticalOffset;
					}
				}
					
				// Position the object vertically/horizontally
				shopButton.transform.position = currentButtonOffset;
				
				// Set it's parent
				shopButton.transform.parent = scrollableArea.contentContainer.transform;
				
				// Keep count of how many will show up.
				if(offsetMarkerColumn == null || (currentButtonLoopIndex & 1) != 0)
				{
					numButtons++;
				}
					
				currentButtonLoopIndex++;
			}
		}
		
		// One extra column's width is added. Five buttons in a single row give numButtons 5 and a
		// length of 6 * buttonWidth. Five buttons in zigzag mode give numButtons 2, because the
		// fifth button's column is not counted, and a length of 3 * buttonWidth.
		scrollableArea.ContentLength = (numButtons + 1) * buttonWidth;
		
		if(centerOnZero == true)
		{
			// Half of the x step times (numButtons - 1) is moved to the left. For example, an x
			// step of 2 with 5 columns puts the scroll area at x = -4, and its y is set to 0.
			float FIRST_OFFSET = offsetMarkerSecond.transform.position.x - offsetMarkerFirst.transform.position.x;
			FIRST_OFFSET /= 2;
			scrollableArea.transform.position = new Vector3(-(FIRST_OFFSET * (numButtons-1)), 0, scrollableArea.transform.position.z);
		}
	}
	
	/// <summary>
	/// Runs from OnEnable after a short delay. A full re-layout and detail refresh happen only when
	/// new buttons were actually created, so re-enabling the shop keeps the existing layout.
	/// </summary>
	private void CheckToAddNewButtons()
	{
		if(AddNewButtons())
		{
			AddButtonsToScrollableArea();
			
			UpdateDetailInfo();
		}
	}
	
	private void OnFinishObjectCompile(string objectId)
	{
		UpdateButtonVisuals(objectId);
	}
	
	void OnEnable()
	{
		// Delayed by 0.1 seconds so that the metadata children exist before buttons are built from
		// them. The detail panel below is refreshed at once from whatever buttons already exist.
		Invoke("CheckToAddNewButtons", 0.1f); // Deferred due to metaDataGroup parsing.
		
		UpdateDetailInfo();
	}
	
	/// <summary>
	/// Opens either the premium or the standard buy state for the first activated button, shows the
	/// matching buy button and hides the other. It then writes the price into that button's label
	/// and does nothing if no button is activated.
	/// </summary>
	private void ShowBuyPopup()
	{
		// SHOW THE BUY POPUP STATE, IF ONE IS ACTIVE
		// Handle the popup, can't call button methods since they are in a GameObjectState
		if(popupStateMachine != null && buyPopupState != null)
		{	
			for(int shopButtonIndex = 0; shopButtonIndex < shopButtons.Count; shopButtonIndex++)
			{
				if(shopButtons[shopButtonIndex].IsActivated())
				{				
					// Determine if standard or premium buy state
					if(ShopManager.IsPaymentPremium(shopButtons[shopButtonIndex].GetObjectId()))
					{
						popupStateMachine.ChangeState(buyPremiumPopupState);
						
						buyButtonPremium.SetActive(true);
						buyButtonStandard.SetActive(false);

						buyButtonTextMesh = buyButtonPremium.GetComponentInChildren<tk2dTextMesh>();
					}
					else
					{
						popupStateMachine.ChangeState(buyPopupState);
						
						buyButtonPremium.SetActive(false);
						buyButtonStandard.SetActive(true);

						buyButtonTextMesh = buyButtonStandard.GetComponentInChildren<tk2dTextMesh>();
					}
				
					int price = ShopManager.GetPrice(shopButtons[shopButtonIndex].GetObjectId());
	    			
					// Set the button price text mesh
					if(buyButtonTextMesh != null)
					{
						buyButtonTextMesh.text = "" + price;
						// Commit applies the new text to the tk2d mesh. Without it the label would
						// keep showing the old price.
						buyButtonTextMesh.Commit();
					}
					
					break;
				}
			}
		}
	}
	
	
	private void OnCloseBuyPopup()
	{
		Jukebox.PlaySFX("sfx_button");
		
		if(popupStateMachine != null)
		{
			popupStateMachine.ResetState();
		}
	}

	/// <summary>
	/// The select state opens whether or not a match is found. The first activated button that is
	/// in inventory is then handed to the select button's ChangeStateOnShopButtonSelected.
	/// </summary>
	private void ShowSelectPopup()
	{
		// SHOW THE SELECT POPUP STATE, IF ONE IS ACTIVE
		// Handle the popup, can't call button methods since they are in a GameObjectState
		if(popupStateMachine != null && selectPopupState != null)
		{
			popupStateMachine.ChangeState(selectPopupState);
			
			for(int shopButtonIndex = 0; shopButtonIndex < shopButtons.Count; shopButtonIndex++)
			{
				if(shopButtons[shopButtonIndex].IsActivated() && ShopManager.HasInventory(shopButtons[shopButtonIndex].GetObjectId()))
				{	
					ChangeStateOnShopButtonSelected changeStateOnShopButtonSelected = selectButton.GetComponent<ChangeStateOnShopButtonSelected>();
					
					if(changeStateOnShopButtonSelected != null)
					{
						changeStateOnShopButtonSelected.OnShopButtonSelected(shopButtons[shopButtonIndex]);
					}
					
					break;
				}
			}
		}
	}
	
	
	private void OnCloseSelectPopup()
	{
		if(popupStateMachine != null)
		{
			popupStateMachine.ResetState();
		}
	}
	
	private void OnOpenCannotPurchasePopup()
	{
		if(popupStateMachine != null)
		{
			popupStateMachine.ChangeState(cannotPurchasePopupState);
		}
	}
	
	private void ShowPurchasePopup()
	{
		// SHOW THE PURCHASE POPUP STATE, IF ONE IS ACTIVE
		// Handle the popup, can't call button methods since they are in a GameObjectState
		if(popupStateMachine != null && purchasePopupState != null)
		{
			popupStateMachine.ChangeState(purchasePopupState);
			
			for(int shopButtonIndex = 0; shopButtonIndex < shopButtons.Count; shopButtonIndex++)
			{
				if(shopButtons[shopButtonIndex].IsActivated())
				{
				}
			}
		}
	}

	private void OnClosePurchasePopup()
	{
		if(popupStateMachine != null)
		{
			popupStateMachine.ResetState();
		}
	}
	
	/// <summary>
	/// Clears the activated flag on every button and then sets it on the given one. A null argument
	/// leaves no button activated.
	/// </summary>
	private void ActivateShopButton(ShopButton activateShopButton)
	{
		for(int shopButtonIndex = 0; shopButtonIndex < shopButtons.Count; shopButtonIndex++)
		{
			ShopButton shopButton = shopButtons[shopButtonIndex].GetComponent<ShopButton>();
			shopButton.SetIsActivated(false);
		}
		
		if(activateShopButton)
		{
			activateShopButton.SetIsActivated(true);
		}			
	}
	
	
	/// <summary>
	/// Routes a button's request by which of that button's state machines raised it. The activated
	/// machine makes this the activated button, opens the buy popup, and then opens the select
	/// popup if the button is purchased or the purchase popup if it is not. The selected machine
	/// activates the button and, for mounts, toggles the equipped mount. The purchased machine
	/// requests a purchase. The detail panel is refreshed in every case.
	/// </summary>
	private void OnChangeStateRequest(GameObject requester, GobStateMachine stateMachine, GameObject requestedState)
	{
		ShopButton shopButton = requester.GetComponent<ShopButton>();
		
		if(stateMachine == shopButton.activatedStateMachine)
		{	
			ActivateShopButton(shopButton);
			
			ShowBuyPopup();
			
			if(shopButton.IsPurchased())
			{
				ShowSelectPopup();
			}
			else
			{
				ShowPurchasePopup();
			}
		}
		else if(stateMachine == shopButton.selectedStateMachine) // Take care if unselected or Only vs. LevelOne (unselect all buttons EXCEPT the one attempting to make edits)
		{
			ActivateShopButton(shopButton);
			
			if(ShopManager.IsMount(shopButton.GetObjectId()))
			{
				OnSelectMount();
			}
		}
		else if(stateMachine == shopButton.purchasedStateMachine)
		{
			ShopManager.PurchaseRequestObjectId(shopButton.GetObjectId());
		}
		
		UpdateDetailInfo();
	}
	
	
	/// <summary>
	/// Replaces the preview with a copy of the button's visuals, placed and parented at the marker
	/// and scaled uniformly by selectedInflatedPrefabScale. Nothing changes if the button has no
	/// visuals, and the old preview is destroyed only when the marker exists.
	/// </summary>
	private void ChangeDetailVisuals(ShopButton shopButton)
	{
		if(shopButton != null && selectedInflatedPrefabMarker != null)
		{
			if(selectedVisuals != null)
			{
				Destroy(selectedVisuals);
			}
			
			GameObject instantiatedPrefab = shopButton.GetVisuals();
			if(instantiatedPrefab)
			{
				selectedVisuals = Instantiate(instantiatedPrefab, selectedInflatedPrefabMarker.transform.position, Quaternion.identity) as GameObject;
				selectedVisuals.transform.parent = selectedInflatedPrefabMarker.transform;
				selectedVisuals.transform.localScale = Vector3.one * selectedInflatedPrefabScale;
							
				SkeletonAnimation[] skeletonAnimations = selectedVisuals.GetComponentsInChildren<SkeletonAnimation>(true);
				for(int i = 0; i < skeletonAnimations.Length; i++)
				{
					// Copied skeleton animations may be disabled. Each one is enabled and set to
					// loop so the preview animates.
					skeletonAnimations[i].enabled = true;
					skeletonAnimations[i].loop = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Fills the detail panel from the first activated button's data model. Name, description, the
	/// bonus texts and ability points are always written, so they become empty for kinds that do
	/// not set them. Level and rarity are written only when they are non-empty, so the last pet's
	/// values stay after a non-pet is shown. The sprites change only for recognised faction and
	/// ability numbers.
	/// </summary>
	private void UpdateDetailInfo()
	{
		string name = string.Empty;
		string level = string.Empty;
		string rarity = string.Empty;
		string description = string.Empty;
		string abilityPoints = string.Empty;
		string abilityPointsMax = string.Empty;
		int abilityId = 0;
		int faction = 0;
		string gemBonus = string.Empty;
		string goldBonus = string.Empty;
		
		for(int shopButtonIndex = 0; shopButtonIndex < shopButtons.Count; shopButtonIndex++)
		{
			if(shopButtons[shopButtonIndex].IsActivated())
			{
				if(ShopManager.IsCharacter(shopButtons[shopButtonIndex].GetObjectId()))
				{
					CharacterDataModel characterData = Singleton<DMAccessManager>.instance.GetSingle<CharacterDataModel>(shopButtons[shopButtonIndex].GetObjectId());
					
					if(characterData != null)
					{
						name = characterData.name;
						description = characterData.description;
						ChangeDetailVisuals(shopButtons[shopButtonIndex]);
					}
				}
				else if(ShopManager.IsMount(shopButtons[shopButtonIndex].GetObjectId()))
				{
					MountDataModel mountData = Singleton<DMAccessManager>.instance.GetSingle<MountDataModel>(shopButtons[shopButtonIndex].GetObjectId());
					
					if(mountData != null)
					{
						name = mountData.name;
						description = mountData.description;
						ChangeDetailVisuals(shopButtons[shopButtonIndex]);
					}
				}
				else if(ShopManager.IsPet(shopButtons[shopButtonIndex].GetObjectId()))
				{
					CreatureDataModel creatureData = Singleton<DMAccessManager>.instance.GetSingle<CreatureDataModel>(shopButtons[shopButtonIndex].GetObjectId());
					
					if(creatureData != null)
					{
						name = creatureData.name;
						level = "" + creatureData.level;
						rarity = LocalizationManager.instance.Get(creatureData.keyRarity);
						description = creatureData.description;
						
						// Display the owned ability point for this creature
						int abilityPointOwned = Singleton<UserProfileManager>.instance.UserProfile.GetPetAbilityPointsByID(creatureData.id);
						
						// Prevent owned count greater than creature's max cap
						abilityPointOwned = Mathf.Min(creatureData.abilityPoints, abilityPointOwned);
						
						// Shown as "owned/max", with owned clamped to max. For example, 7 owned of
						// a cap of 5 reads "5/5".
						abilityPoints = abilityPointOwned.ToString();
						
						abilityPointsMax = "/" + creatureData.abilityPoints.ToString();
						
						abilityId = creatureData.abilityId;
						faction = creatureData.faction;
						
						// flyingCoinBonus is scaled by 10, and a localized suffix is appended.
						gemBonus = "= " + (creatureData.flyingCoinBonus * 10) + LocalizationManager.instance.Get("ui_shop_pts");
						
						// The multiplier is shown as a rounded percent gain. For example, a
						// scoreMultiplier of 1.25 gives "+ 25" before the localized suffix.
						goldBonus = "+ " + Mathf.RoundToInt((creatureData.scoreMultiplier - 1) * 100) + LocalizationManager.instance.Get("ui_shop_percentage_pts");
						
						if(currentAbilityPoints != null)
						{
							float currentAbilityBarScale = ((float)Singleton<UserProfileManager>.instance.UserProfile.GetPetAbilityPointsByID(creatureData.id) / (float)creatureData.abilityPoints);
							currentAbilityBarScale = Mathf.Min(1, currentAbilityBarScale);
							// The ratio is capped at 1 and mapped between the bounds. For example,
							// with a maximum width of 200, half the points gives 0.5 * (200 - 69)
							// + 69 = 134.5.
							currentAbilityPoints.dimensions = new Vector2(currentAbilityBarScale*(maxAbilityScale - minAbilityScale)+minAbilityScale, currentAbilityPoints.dimensions.y);
						}
						
						if(currentAbilityPoints != null)
						{
							if(Singleton<UserProfileManager>.instance.UserProfile.GetPetAbilityPointsByID(creatureData.id) <= 0)
							{
								currentAbilityPoints.gameObject.SetActive(false);
							}
							else
							{
								currentAbilityPoints.gameObject.SetActive(true);
							}
						}
						
						
						ChangeDetailVisuals(shopButtons[shopButtonIndex]);
					}
				}
				else if(ShopManager.IsItem(shopButtons[shopButtonIndex].GetObjectId()))
				{
					ItemDataModel itemData = Singleton<DMAccessManager>.instance.GetSingle<ItemDataModel>(shopButtons[shopButtonIndex].GetObjectId());
					
					if(itemData != null)
					{
						// An item-view analytics event is sent every time the panel refreshes
						// while an item is activated, not only on the first view.
						AnalyticsSender.ViewItemInfo(Singleton<UserProfileManager>.instance.UserProfile.LastSelectedMission,itemData.id);
						
						name = itemData.name;
						description = itemData.description;
						ChangeDetailVisuals(shopButtons[shopButtonIndex]);
					}
				}
				
				if(selectedPriceTextMesh != null)
				{
					// The price is written for any activated kind, including kinds whose other
					// fields stay empty.
					selectedPriceTextMesh.text = "" + ShopManager.GetPrice(shopButtons[shopButtonIndex].GetObjectId());
				}
				
				break;
			}
		}
		
		if(selectedNameTextMesh != null)
		{
			selectedNameTextMesh.text = name;
		}
		
		if(selectedLevelTextMesh != null && !string.IsNullOrEmpty(level))
		{
			selectedLevelTextMesh.text = level;
		}
		
		if(selectedRarityTextMesh != null && !string.IsNullOrEmpty(rarity))
		{
			selectedRarityTextMesh.text = rarity;
		}
		
		if(selectedDescriptionTextMesh != null)
		{
			selectedDescriptionTextMesh.text = description;
		}
		
		if(selectedGemBonusTextMesh != null)
		{
			selectedGemBonusTextMesh.text = gemBonus;
		}
		
		if(selectedGoldBonusTextMesh != null)
		{
			selectedGoldBonusTextMesh.text = goldBonus;
		}
		
		if(selectedGemBonusSprite != null && faction != 0)
		{
			if(faction == 1)
			{
				selectedGemBonusSprite.SetSprite("RubyIcon");
			}
			else if(faction == 2)
			{
				selectedGemBonusSprite.SetSprite("SapphireIcon");
			}
			else if(faction == 3)
			{
				selectedGemBonusSprite.SetSprite("EmeraldIcon");
			}
		}
		
		if(selectedAbilitySprite != null)
		{
			if(abilityId == 1)
			{
				selectedAbilitySprite.SetSprite("Invincible");
			}
			else if(abilityId == 2)
			{
				selectedAbilitySprite.SetSprite("Coinmultiply");
			}
			else if(abilityId == 3)
			{
				selectedAbilitySprite.SetSprite("Warp");
			}
			else if(abilityId == 4)
			{
				selectedAbilitySprite.SetSprite("Magnet");
			}
			else if(abilityId == 5)
			{
				selectedAbilitySprite.SetSprite("IconFever");
			}
		}
		
		if(selectedAbilityPointsTextMesh != null)
		{
			selectedAbilityPointsTextMesh.text = abilityPoints + abilityPointsMax;
		}
	}
	
	/// <summary>
	/// Toggles the selected flag on the activated button and clears it on every other button. The
	/// new equipped mount is the selected button that is in inventory, or empty if the activated
	/// button was just deselected. For example, tapping the already equipped mount unequips it.
	/// SessionManager is told only when the result differs from the profile's current mount.
	/// </summary>
	public void OnSelectMount()
	{
		string selectedMountBefore = Singleton<UserProfileManager>.instance.UserProfile.SelectedMount;
		string selectedMountAfter = selectedMountBefore;
		
		for(int shopButtonIndex = 0; shopButtonIndex < shopButtons.Count; shopButtonIndex++)
		{
			if(shopButtons[shopButtonIndex].IsActivated())
			{
				if(shopButtons[shopButtonIndex].IsSelected())
				{
					shopButtons[shopButtonIndex].SetIsSelected(false);
					selectedMountAfter = string.Empty;
				}
				else
				{
					shopButtons[shopButtonIndex].SetIsSelected(true);
				}
			}
			else
			{
				shopButtons[shopButtonIndex].SetIsSelected(false);
			}
			
			if(shopButtons[shopButtonIndex].IsSelected() &&
				ShopManager.HasInventory(shopButtons[shopButtonIndex].GetObjectId()))
			{
				selectedMountAfter = shopButtons[shopButtonIndex].GetObjectId();
			}
		}
		
		if(selectedMountAfter != selectedMountBefore)
		{
			Singleton<SessionManager>.instance.SetSelectedMount(selectedMountAfter, null);
		}
	}
	
	/// <summary>
	/// Toggles selection for the first activated pet button that is in inventory, working on a copy
	/// of the profile's SelectedPets. A pet can be added only while fewer than 4 are selected;
	/// otherwise the "enough pets" popup appears if no other popup is open. The select popup is
	/// closed in every case, and the session is updated only if the list changed.
	/// </summary>
	public void OnSelectPet()
	{
		List<string> selectedPetsTemp = new List<string>(Singleton<UserProfileManager>.instance.UserProfile.SelectedPets);
		bool updateSelectedPetsBase = false;
		
		for(int shopButtonIndex = 0; shopButtonIndex < shopButtons.Count; shopButtonIndex++)
		{
			if(shopButtons[shopButtonIndex].IsActivated()
				&& ShopManager.HasInventory(shopButtons[shopButtonIndex].GetObjectId()))
			{
				if(shopButtons[shopButtonIndex].IsSelected())
				{
					shopButtons[shopButtonIndex].SetIsSelected(false);
					
					selectedPetsTemp.Remove(shopButtons[shopButtonIndex].GetObjectId());
					updateSelectedPetsBase = true;
				}
				else
				{
					if(selectedPetsTemp.Count < 4)
					{
						shopButtons[shopButtonIndex].SetIsSelected(true);
						selectedPetsTemp.Add(shopButtons[shopButtonIndex].GetObjectId());
						updateSelectedPetsBase = true;
					}
					else
					{
						if(PopupManager.PopupCount <= 0)
						{
							PopupManager.ShowPopup(PopupDataModel.Ok(notificationEnoughPetsTitle, notificationEnoughPetsMessage));
						}
					}
				}
				
				break;
			}
		}
		
		if(updateSelectedPetsBase)
		{
			Singleton<SessionManager>.instance.SetSelectedPets(selectedPetsTemp.ToArray(), null);
		}
		
		OnCloseSelectPopup();
	}
	
	/// <summary>
	/// Tries to buy through every button in order and then closes the buy popup.
	/// </summary>
	public void OnBuyButtonPressed()
	{
		Jukebox.PlaySFX("sfx_button");
		
		for(int shopButtonIndex = 0; shopButtonIndex < shopButtons.Count; shopButtonIndex++)
		{
			if(AttemptBuyObjectId(shopButtons[shopButtonIndex]))
			{
				break;
			}
		}
		
		OnCloseBuyPopup();
	}
	
	/// <summary>
	/// Sends a purchase request only when the button is activated and its object is unlocked. The
	/// result is false on every path, so the loop in OnBuyButtonPressed runs over all buttons.
	/// </summary>
	public bool AttemptBuyObjectId(ShopButton shopButton)
	{
		if(shopButton.IsActivated())
		{
			if(ShopManager.IsUnlockedAfterMissionReached(shopButton.GetObjectId()))
			{
				ShopManager.PurchaseRequestObjectId(shopButton.GetObjectId());
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// The gacha product is "3" when the profile holds at most one pet and "1" otherwise. When no
	/// new pets are left to buy, the cannot-purchase popup opens instead of a request.
	/// </summary>
	public void OnBuyGachaCreature()
	{
		string gachaProductId = "1";
		if(IsFirstTimeGacha(Singleton<UserProfileManager>.instance.UserProfile))
		{
			gachaProductId = "3";
		}
		
		if(Singleton<UserProfileManager>.instance.UserProfile.CheckIfNewPetsToBuy())
		{
			ShopManager.PurchaseRequestGacha(gachaProductId);
		}
		else
		{
			OnOpenCannotPurchasePopup();
		}
	}
	
	private bool IsFirstTimeGacha(UserProfile profile)
	{
		bool isFirstTime = false;
		if(profile.Pets.Length <= 1) // Always length of one.
		{
			isFirstTime = true;
		}
		
		return isFirstTime;
	}
	
	public void OnBuyPremiumGachaCreature()
	{
		string petId = "2";
		
		if(Singleton<UserProfileManager>.instance.UserProfile.CheckIfNewPetsToBuy())
		{
			ShopManager.PurchaseRequestGacha(petId);
		}
		else
		{
			OnOpenCannotPurchasePopup();
		}
	}
	
	/// <summary>
	/// Only an empty id or a mount purchase triggers a full re-layout and detail refresh. The buy
	/// popup closes, with its button sound, after any success.
	/// </summary>
	void OnShopPurchaseSuccess(string objectId)
	{
		// Main Icon update. Only function to update.
		if(objectId == string.Empty || ShopManager.IsMount(objectId))
		{
			AddButtonsToScrollableArea();
		
			UpdateDetailInfo();
		}
		
		OnCloseBuyPopup();
	}
	

	// Adds the resulting pet to users selected pets.
	public void OnAddGachaResultPet(string petId)
	{
		// The result pet is added to the selected pets only if it is not already there.
		List<string> selectedPetsTemp = new List<string>(Singleton<UserProfileManager>.instance.UserProfile.SelectedPets);
		if(selectedPetsTemp.Contains(petId))
		{
			return;
		}
		
		bool updateSelectedPetsBase = false;
		
		// Add to selected pets.
		// 4 slots and no duplicate
		if(selectedPetsTemp.Count < 4)
		{
			// A lower-level selected pet of the same base type is swapped out if one exists.
			// Otherwise the pet is appended, and with a free slot the session is always updated.
			if(!CheckAndReplaceRepeatedPet(ref selectedPetsTemp, petId))
			{
				selectedPetsTemp.Add(petId);
			}
			updateSelectedPetsBase = true;
		}
		else
		{
			// Handle special cases. Check if full.
			updateSelectedPetsBase = CheckAndReplaceRepeatedPet(ref selectedPetsTemp, petId);
			if(!updateSelectedPetsBase)
			{
				if(PopupManager.PopupCount <= 0)
				{
					PopupManager.ShowPopup(PopupDataModel.Ok(notificationEnoughPetsTitle, notificationEnoughPetsMessage));
				}
			}
		}
		
		if(updateSelectedPetsBase)
		{
			// Set it to the session.
			Singleton<SessionManager>.instance.SetSelectedPets(selectedPetsTemp.ToArray(), null);
		}
	}
	
	/// <summary>
	/// Unlike OnAddGachaResultPet, this never appends. It only replaces a lower-level pet of the
	/// same base type, and updates the session when it does.
	/// </summary>
	public void OnCloseGachaCreaturePopup(string petId)
	{
		List<string> selectedPetsTemp = new List<string>(Singleton<UserProfileManager>.instance.UserProfile.SelectedPets);
		if(selectedPetsTemp.Contains(petId))
		{
			return;
		}
		
		// Check if 4 slots and no duplicate
		if(CheckAndReplaceRepeatedPet(ref selectedPetsTemp, petId))
		{
			// Set it to the session.
			Singleton<SessionManager>.instance.SetSelectedPets(selectedPetsTemp.ToArray(), null);
		}
	}
	
	/// <summary>
	/// Finds the first selected pet whose base type matches the incoming pet and whose level is
	/// lower, removes it and appends the incoming id at the end. For example, ["a","b","c"] with
	/// "b" replaced by "d" becomes ["a","c","d"]. Returns true if a replacement happened, and the
	/// list keeps its count.
	/// </summary>
	private bool CheckAndReplaceRepeatedPet(ref List<string> selectedPets, string petId)
	{
		bool replacedRepeatedPet = false;
		CreatureDataModel incomingPet = Singleton<DMAccessManager>.instance.GetSingle<CreatureDataModel>(petId);
		for(int petIndex = 0; petIndex < selectedPets.Count; petIndex++)
		{
			CreatureDataModel petCreature = Singleton<DMAccessManager>.instance.GetSingle<CreatureDataModel>(selectedPets[petIndex]);
			if(incomingPet.baseType == petCreature.baseType &&
				incomingPet.level > petCreature.level)
			{
				selectedPets.Remove(selectedPets[petIndex]);
				selectedPets.Add(petId);
				replacedRepeatedPet = true;
				break;
			}
		}
		return replacedRepeatedPet;
	}
	

}
