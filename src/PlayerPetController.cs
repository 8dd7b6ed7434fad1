using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using LocomotionControllerNS;

public class PlayerPetController : MonoBehaviour 
{
	[SerializeField]
	public GameObject petsContainer;
	public List<PetComponent> activePets = new List<PetComponent>();
	private List<Collidable> petColliders = new List<Collidable>();
	private List<PetAttributes> petAttributes = new List<PetAttributes>();

	public List<Collidable> PetColliders {
		get {
			return petColliders;
		}
	}

    //
    // PERMANENT Player-Level Stat Extensions
    //
    #region PermanentStats
    private float warpExtensionAttribute;
	public float GetWarpExtensionAttribute()
	{
		return warpExtensionAttribute;
	}

	private float magnetExtensionAttribute;
	public float GetMagnetExtensionAttribute()
	{
		return magnetExtensionAttribute;
	}
	
	private float coinMultiplierExtensionAttribute;
	public float GetCoinMultiplierExtensionAttribute()
	{
		return coinMultiplierExtensionAttribute;
	}

	private float invincibilityExtensionAttribute;
	public float GetInvincibilityExtensionAttribute()
	{
		return invincibilityExtensionAttribute;
	}

	private float tornadoExtensionAttribute;
	public float GetTornadoExtensionAttribute()
	{
		return tornadoExtensionAttribute;
	}
    #endregion

	public List<PetAttributes> PetAttributes 
	{
		get {
			return petAttributes;
		}
	}

	public Action<PetLogicController.Ability> OnAbilityReady;

	public Queue<PetComponent> AbilityQueue 
	{
		get;
		private set;
	}

	void Awake() 
	{
        AbilityQueue = new Queue<PetComponent>();
    }
	
	public bool PetsInitialized {
        get;
        private set;
    }
    public IEnumerator Init(RunnerGameModel model)
    {
        // Lists are cleared first so a repeated Init does not stack pets from an earlier run.
        PetsInitialized = false;
        activePets.Clear();
        petColliders.Clear();
		petAttributes.Clear();
		//SKINNING
		//Reset all pet attachment points 
		foreach (Transform petSlot in petsContainer.GetComponent<PetPositioner>().petPositions)
		{
			petSlot.gameObject.SetActive(false);
		}

        //SKINNING
        //stats, name, layer config, animation constructor and sprite loaded from gamewindow.
        if (model != null && model.petIDs != null)
        {
			int i =0;
			while(i < model.petIDs.Length ) 
			{
				// Slot i pairs with petIDs[i]; more IDs than slots overflows the petPositions
				// index.
				Transform pet = petsContainer.GetComponent<PetPositioner>().petPositions[i];
				pet.gameObject.SetActive(true);

				//pet gets the Order of equipped pets from the model
				pet.name =  "" + model.petIDs[i];

                CreatureDataModel cdm = DMAccessManager.instance.GetSingle<CreatureDataModel>(model.petIDs[i]);
                // The asset must finish loading before the rest of the slot is set up.
                yield return StartCoroutine(pet.GetComponent<GRProxy>().ChangeAssetCoroutine("Prefab.prefab", Convert.ToInt32(cdm.assetBundleId)));

                petColliders.Add(pet.GetComponent<Collidable>());

                // Get the Pet's Attributes from the DM
                PetAttributes petAtts = pet.GetComponentInChildren<PetAttributes>();
                CreatureDataModel creatureData = DMAccessManager.instance.GetSingle<CreatureDataModel>(model.petIDs[i]);
                // A missing CreatureDataModel leaves attributes unset but still adds them, keeping
                // petAttributes aligned by index with activePets.
                if (creatureData != null)
                {
                    petAtts.SetAttributes(creatureData);
                }
                petAttributes.Add(petAtts);

                //because we're at mercy of instantiate vs. init we have to make this whole thing late
                // fire projectile and draw have not been called in this creature yet....
                // A repeated Init keeps the PetLogicController the slot already has.
                if (pet.GetComponent<PetLogicController>() == null)
                {
                    pet.gameObject.AddComponent("PetLogicController");
                }

                PetComponent petComponent = pet.GetComponent<PetComponent>();

                // Subscribed once, and before InitPet so an ability that becomes ready during init
                // is still queued.
                petComponent.AbilityReady -= new Action<PetComponent>(HandleAbilityReady);
                petComponent.AbilityReady += new Action<PetComponent>(HandleAbilityReady);
            
                petComponent.InitPet(this, model.petIDs[i]);
                activePets.Add(petComponent);
                i++;
			}
        }

        // Set after the loop, once every pet's asset has loaded.
        PetsInitialized = true;

        yield return null;
    }
	/// <summary>
	/// Appends to the ability queue and calls any subscribed events.
	/// </summary>
    /// <param name="petComponent">The PetComponent queueing.  Subscribers to OnAbilityReady will want to get PetLogicController associated with petComponent in the sub</param>
	private void HandleAbilityReady(PetComponent petComponent) 
	{
        //add to the queue
		AbilityQueue.Enqueue(petComponent);

        //Notify who ever is subscribed
		if (OnAbilityReady != null)
			OnAbilityReady(petComponent.GetAbility());
    }

    //SKINNING
	//Each pet now accepts different sets of attacks.  In this configuration, a flying star pet will shoot out a missle burst
	//if the appropriate attribute is set in the pet attributes.  This way, we can have character specific pet funcitonality 
	//without needing a seperate controller class for each pet.
	public void FirePetProjectile(int damageAmount, CreatureFaction faction, int petID)
	{
		for(int i = 0; i < activePets.Count; i++)
		{
			// Every pet whose name matches fires, so duplicate IDs fire more than once.
			if (activePets[i].name == petID.ToString())
			{
				// petAttributes[i] is used with activePets[i], which relies on both lists being
				// filled in the same order. Example: damage 10 with multiplier 1.5 rounds to 15.
				damageAmount = (int) Mathf.Round(damageAmount * petAttributes[i].GetFlyingStarBonusMultiplier());
				activePets[i].FireProjectile(damageAmount);
			}
		}

	}

    //SKINNING
    //The only known pet functionality that needs to communicate past this level is the Gem Collection Tries
    //gem value is passed to the pets, so they draw themselves with the number 
	public void PetGemCollect(int petPoints, CreatureFaction faction, int petID)
	{
		for(int i = 0; i < activePets.Count; i++)
		{
			if (activePets[i].name == petID.ToString())
			{
                activePets[i].GemCollection(petPoints, this.gameObject);
			}
		}
	}
    public void SetBossRef(Boss boss)
    {
        if (activePets.Count > 0)
        {
            for (int i = 0; i < activePets.Count; i++)
            {
                activePets[i].SetBossRef(boss);

                // A non-null boss hides each pet's bonus coin UI; passing null clears the
                // reference but does not show it again.
                if((boss != null))
                {
                    //Hide the Bonus Coin UI on all Pets
                    BonusCoinUI bonusCoinUI = activePets[i].GetComponentInChildren<BonusCoinUI>();
                    if(bonusCoinUI)
                    {
                        bonusCoinUI.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    public string GetCreatureJSON()
    {
        // Builds a JSON array by hand; no pets gives "[]", and commas go only between elements.
        string jsonString = "[";

        for(int i = 0; i < activePets.Count; i++)
        {
            PetComponent petComponent = activePets[i];
            jsonString += petComponent.ToJSON();
            
            //Only add a comma if we have more than 1 active pet
            //AND we're not currently at the last Pet in the list
            if(activePets.Count > 1 && i < activePets.Count - 1)
            {
                jsonString += ",";
            }
        }

        jsonString += "]";
        return jsonString;
    }
}
