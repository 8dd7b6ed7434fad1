/*
 * Holds one pet's ability-point state. InitPet loads AP from the user profile and the maximum,
 * ability and value from creature data. CheckAPAndDetermineQueue raises AbilityReady once AP
 * reaches the maximum and reports AP through APAcquired. AbilityDone resets AP, clears the queued
 * flag and checks again.
 */
using System;
using UnityEngine;

public class PetLogicController : MonoBehaviour
{
	public enum Ability
	{
		Nothing = 0,
		Invincible = 1,
		Multiplier = 2,
		Warp = 3,
		Magnet = 4,
		Fever = 5
	}

	public int AP { get; private set; }
	private int APMax { get; set; }
	public float AbilityValue { get; private set; }
	public Ability PetAbility { get; private set; }
	public int AbilityTriggeredCount { get; private set; }

	public Action AbilityReady;
	public Action<int, int> APAcquired;

	private bool abilityQueued;

	void Awake()
	{
		AbilityTriggeredCount = 0;
	}

	public void InitPet(string petId)
	{
		var creatureData = Singleton<DMAccessManager>.instance.GetSingle<CreatureDataModel>(petId);
		if (creatureData != null)
		{
			var userPet = GetPetFromProfile(petId);
			AP = userPet.AP;
			APMax = creatureData.abilityPoints;
			PetAbility = (Ability)creatureData.abilityId;
			// Stored in tenths, so 25 becomes 2.5.
			AbilityValue = (float)creatureData.abilityValue / 10.0f;

			//check if pet is able to trigger it's ability
			CheckAPAndDetermineQueue();
		}
		else
		{
			Log.Error("Couldn't find creature data for Id: " + petId);
		}
	}

	private UserProfile.Pet GetPetFromProfile(string petId)
	{
		// If no pet matches, a default Pet is returned with its default AP.
		var userPet = new UserProfile.Pet();
		for (var i = 0; i < Singleton<UserProfileManager>.instance.UserProfile.Pets.Length; i++) 
		{
			if (Singleton<UserProfileManager>.instance.UserProfile.Pets[i].Id == petId)
			{
				userPet = Singleton<UserProfileManager>.instance.UserProfile.Pets[i];
				break;
			}
		}
		return userPet;
	}

	public void AddAP()
	{
		AP++;
	}

	/// <summary>
	/// Same test as CheckAPAndDetermineQueue but without queuing or raising events.
	/// </summary>
	public bool DetermineQueueAbility()
	{
		if (APMax > 0 && PetAbility != Ability.Nothing)
		{
			if (AP >= APMax && !abilityQueued)
			{
				return true;
			}
			return false;
		}
		return false;
	}

	public void CheckAPAndDetermineQueue()
	{
		// With no maximum or no ability, nothing is queued and APAcquired is not raised.
		if (APMax > 0 && PetAbility != Ability.Nothing)
		{
			//if able to trigger, trigger the ability
			if (AP >= APMax && !abilityQueued)
			{
				AddAbilityToQueue();
			}

			if (APAcquired != null)
			{
				APAcquired(AP, APMax);
			}
		}
	}

	private void AddAbilityToQueue()
	{
		if (AbilityReady != null)
		{
			// The flag is set only when a listener exists. Without one, a later check tries again.
			abilityQueued = true;
			AbilityReady();
		}
	}

	public void TriggerAbility()
	{
		AbilityTriggeredCount++;
	}

	/// <summary>
	/// Clearing the flag lets a later check queue the ability again. The re-check reports AP 0,
	/// which resets the glow.
	/// </summary>
	public void AbilityDone()
	{
		AP = 0;
		abilityQueued = false;
		CheckAPAndDetermineQueue();
	}
}
