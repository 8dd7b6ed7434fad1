/*
 * Drives an obstacle tied to a faction. Activate plays its normal animation. Deactivate switches
 * off each collected Collidable, raises DeactivatedEvent, plays the destroy animation with a death
 * sound, and counts the kill overall and per faction. ProduceCoin is a coroutine that takes pet
 * food items from ObjectPool's item pool at the obstacle's position, one for each of the player's
 * pets whose faction matches, and runs each item's effect in turn. If no pet gets one, it spawns a
 * single item with no target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObstacleBehavior : MonoBehaviour
{
    [SerializeField] private SkeletonAnimation		spineAnim;
    [SerializeField] private SkeletonComponent		spineSkel;				//SKELETONSVN
    public GameObject                 ghostCoin;						//GAMEPLAY
    [SerializeField] public CreatureFaction  creatureFaction;				//GAMEPLAY
    public string ghostCoinType;							//GAMEPLAY
    [SerializeField] private string destroyAnimName;
	[SerializeField] private bool		doesDestroyAnimLoop;
    [SerializeField] private string normalAnimName;
    [SerializeField] private bool		doesNormalAnimNameLoop;
    [SerializeField] private bool		appendFactionToAnim;
	[SerializeField] private bool		appendFactionToAnimDeath;
    [SerializeField] private Collidable[] collidables;
    public System.Action DeactivatedEvent;					//GAMEPLAY

    public bool isActive;
	
	private GameObject coin;
    private GameObject petTarget;

    public bool AppendFactionToAnim
    {
        get{
            return appendFactionToAnim;
        }
    }

    void Awake()
    {
        // Replaces any inspector-assigned array with the Collidables on this object and its
        // children that are active at Awake, so Deactivate reaches each of them.
        collidables = GetComponentsInChildren<Collidable>();
        spineSkel.Initialize();					//SKELETONSVN
		
        if (!ghostCoin)
        {
            Log.Warning("You might need to assign a prefab for this obstacle to release", this);
        }
    }

    public void Deactivate()					//GAMEPLAY
    {
        isActive = false;

        for(int i = 0; i < collidables.Length; ++i)         // Turn off all hazards
        {
            collidables[i].Active = false;
        }
		
        // Mark this hazard for removal - may be able to pool it now
        if (DeactivatedEvent != null)
        {
            DeactivatedEvent();
        }

        // The death sound plays only when spineAnim exists and destroyAnimName is not empty.
        StartDestroyAnim(doesDestroyAnimLoop);
        #region stats
        // Every deactivation counts toward the any-obstacle total; factions other than blue, green
        // and red add nothing more.
        StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatDestroyAnyObstacle), 1);
        switch (creatureFaction.GetFactionType())
        {
            case CreatureFaction.Type.Blue:
                StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatDestroyBlueObstacle), 1);
                break;
            case CreatureFaction.Type.Green:
                StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatDestroyGreenObstacle), 1);
                break;
            case CreatureFaction.Type.Red:
                StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatDestroyRedObstacle), 1);
                break;
            default:
                break;
        }
        #endregion
       
    }

    public void Activate()
    {
        isActive = true;

        StartLoopAnim(true);
    }

    #region Animation
    public SkeletonAnimation Animation
    {
        get
        {
            return spineAnim;
        }
    }

    public IEnumerator ProduceCoin(PlayerComponent player)					//GAMEPLAY
    {
        // Stays false if no matching pet received an item, which triggers the single untargeted
        // spawn below.
        bool atLeastOneCoin = false;
        List<PetAttributes> petList = player.GetPetAttributes();

        if (ghostCoin)
        {
            for (int i = 0; i < petList.Count; i++)
            {
                // Each matching pet gets its own item, and the yield waits for that item's effect
                // to finish before the next pet is checked; two matching pets run two effects one
                // after the other.
                if (creatureFaction.IsEqual(petList[i].GetFaction()))
                {
                    petTarget = petList[i].gameObject;
                    // With onlyPooled set to true this returns null when the item pool is empty;
                    // that pet then gets no food.
                    coin = ObjectPool.instance.GetItem(ghostCoin.name, true);
                    if (!coin)
                    {
                        continue;
                    }

                    atLeastOneCoin = true;
                    coin.transform.position = transform.position;
                    coin.transform.rotation = transform.rotation;

                    // Items without a Collidable still play their effect but are not added to the
                    // player's list.
                    if (coin.GetComponent<Collidable>())
                    {
                        player.listOfPetCoins.Add(coin.GetComponent<Collidable>());
                    }
                    yield return StartCoroutine(coin.GetComponent<PetFoodEffect>().StartEffect(creatureFaction, ghostCoinType, petTarget));
                }
                else
                {
                    // Non-matching pets clear the fields that are shared across loop iterations.
                    petTarget = null;
                    coin = null;
                }
            }

            if (!atLeastOneCoin)
            {
                // This is the same pooled-only request, so an empty pool means nothing is spawned.
                coin = ObjectPool.instance.GetItem(ghostCoin.name, true);

                if (coin)
                {

                    coin.transform.position = transform.position;
                    coin.transform.rotation = transform.rotation;

                    if (coin.GetComponent<Collidable>())
                    {
                        player.listOfPetCoins.Add(coin.GetComponent<Collidable>());
                    }
                    // Passing a null target gives the effect no pet to aim at.
                    yield return StartCoroutine(coin.GetComponent<PetFoodEffect>().StartEffect(creatureFaction, ghostCoinType, null));
                }
            }
        }

		// Also reached when ghostCoin is unset, so both fields always end up cleared.
		coin = null;
		petTarget = null;
        yield return null;
    }
    #endregion

    #region Toggle Anim
    private void StartDestroyAnim(bool loop)
    {
        if ( PlayAnimationWithFaction(spineAnim, destroyAnimName, loop, appendFactionToAnimDeath) )
			Jukebox.PlayObstacleDeath();
    }

    private void StartLoopAnim(bool loop)
    {
        PlayAnimationWithFaction (spineAnim, normalAnimName, loop);
    }
    /// <summary>
    /// Uses appendFactionToAnim; the destroy animation passes appendFactionToAnimDeath instead.
    /// </summary>
    protected bool PlayAnimationWithFaction(SkeletonAnimation anim, string name, bool loop)
    {
        return PlayAnimationWithFaction(anim, name, loop, appendFactionToAnim);
    }
    protected bool PlayAnimationWithFaction(SkeletonAnimation anim, string name, bool loop, bool appendFaction)
    {
        bool success = false;
        // Returns false without playing anything when there is no animation component or the name
        // is empty.
        if ( anim && !string.IsNullOrEmpty(name) )
        {
            if (appendFaction)
                name += creatureFaction.FactionToString();
            anim.PlayAnimation(name, loop, true);
            success = true;
        }
        return success;
    }
    #endregion

    public void SetGhostCoinType(string ghostCoinType)			//GENERATOR
    {
        this.ghostCoinType = ghostCoinType;
    }

    public void SetFaction(CreatureFaction creatureFaction)		//GENERATOR
    {
        this.creatureFaction = creatureFaction;
    }

    public CreatureFaction GetFaction()							//GENERATOR
    {
        return creatureFaction;
    }
}
