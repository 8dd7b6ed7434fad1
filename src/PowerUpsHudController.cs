/*
 * Shows the ability at the head of the pet controller's queue on a single stack button, and hands
 * it out through OnChosenAbility when any slot is selected. currentPetComponent holds the ability
 * on display. SetPowerUpStack reads the queue head only while that field is empty, and
 * TriggerPowerUp clears it after firing, so the next refresh can pick up a new head.
 * CheckAbilityStatus waits frame by frame until the pets are initialized before its first refresh.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PowerUpsHudController : MonoBehaviour
{
	#region fields
		[SerializeField] private GameObject powerUpStack;
		[SerializeField] private GameObject[] powerUpSlots = new GameObject[4];
		[SerializeField] private PlayerPetController playerPetController;
		
		private enum AbilityPriorityOrder
		{
			Multiplier,
			Magnet,
			Fever,
			Invincible,
			Warp
		}
		
		/// <summary>
		/// Receives the displayed ability when the player selects it; with no subscriber, the
		/// ability stays displayed and nothing fires.
		/// </summary>
		public Action<PetComponent> OnChosenAbility;
		
		private PetComponent currentPetComponent = null;
		
		private const string DEFAULT_SLOT_SPRITE_NAME = "PowerUp_Btn_Empty";
		private const int NUMBER_OF_ABILITIES = 5;
	#endregion
	
	#region monobehavior callbacks
		private void OnEnable()
		{
			// Starting at 1 hides every slot except the first, and the stack itself starts hidden.
			for(int i = 1; i < powerUpSlots.Length; ++i)
				powerUpSlots[i].SetActive(false);
			powerUpStack.SetActive(false);
		}
		
		void OnDisable()
		{
		}
	#endregion
	
	#region ability event callbacks
		// called when an ability has been collected and added into the ability queue
		void OnAbilityReady(PetLogicController.Ability ability)
		{
			SetPowerUpStack();
		}
	#endregion
	
	#region on select powerup callbacks
		private void OnSelectPowerUp1()
		{
			OnSelectPowerUp(0);
		}
		
		private void OnSelectPowerUp2()
		{
			OnSelectPowerUp(1);
		}
		
		private void OnSelectPowerUp3()
		{
			OnSelectPowerUp(2);
		}
		
		private void OnSelectPowerUp4()
		{
			OnSelectPowerUp(3);
		}
	#endregion
	
	#region others
		// called when a powerup has been selected (clicked on the stack)
		private void OnSelectPowerUp(int index)
		{
			// The index is ignored, so all four slots fire the same displayed ability.
			TriggerPowerUp();
		}
		
		
		// private method for triggering the powerup we currently have
		private void TriggerPowerUp()
		{
			if(currentPetComponent != null && OnChosenAbility!=null)
			{
				OnChosenAbility(currentPetComponent);
				currentPetComponent = null;
			}
			
			SetPowerUpStack();
		}
		
		private void SetPowerUpStack()
		{
			// Peek leaves the ability in the queue; this only changes what is displayed.
			if(currentPetComponent == null)
			{
				if(playerPetController.AbilityQueue.Count > 0)
				{
					PetComponent petComponent = playerPetController.AbilityQueue.Peek();
					string spriteName = GetSpriteName(petComponent.GetAbility());
					powerUpStack.GetComponent<tk2dSprite>().SetSprite(spriteName);
					currentPetComponent = petComponent;
				}
				else
				{
					powerUpStack.GetComponent<tk2dSprite>().SetSprite(DEFAULT_SLOT_SPRITE_NAME);
				}
			}
		}
		
		private IEnumerator CheckAbilityStatus()
		{
			while(!playerPetController.PetsInitialized)
			{
				yield return null;
			}
			SetPowerUpStack();
		}
		
		// returns the appropriate sprite name for an ability
		private string GetSpriteName(PetLogicController.Ability ability)
		{
			// Any ability without a case falls back to the empty-slot sprite.
			switch(ability)
			{
				case PetLogicController.Ability.Fever:
					return "PowerUp_Btn_Fever";
				case PetLogicController.Ability.Invincible:
					return "PowerUp_Btn_Invincible";
				case PetLogicController.Ability.Magnet:
					return "PowerUp_Btn_Magnet";
				case PetLogicController.Ability.Multiplier:
					return "PowerUp_Btn_Coinmultiply";
				case PetLogicController.Ability.Warp:
					return "PowerUp_Btn_Warp";
				default:
					return DEFAULT_SLOT_SPRITE_NAME;
			}
		}
	#endregion
}
