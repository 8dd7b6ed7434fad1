/*
 * Drives the runner's player character. It tracks run and fever distance, health and shield, tests
 * the player's collider rects against obstacles, coins, pet food and kill zones each frame, and
 * runs timed power-ups (magnet, coin multiplier, invincibility, fever, tornado, warp) as
 * coroutines. Pet abilities wait in the pet controller's queue and fire from Update only while
 * CanDoAbility holds; the end of each pet ability's effect calls AbilityDone, which clears
 * currentPetAbility so the next one can start. Level sections enter and leave a FIFO queue, and
 * every change marks both platform caches dirty. SetModel must be called before Init for mission
 * distances and items to apply.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;

public class PlayerComponent : MonoBehaviour
{
	public float runDistance { get; private set; }
	public float distanceTravelled { get; private set; }

	/// <summary>
	/// Caps used by PickUpCoins. The check runs after the increment and uses '&gt;', so one coin
	/// more than the cap resolves per frame: the default 2 lets 3 picked-up coins through, and the
	/// rest wait for later frames. Fever, warp and tornado raise the cap while they run, and their
	/// end paths restore the default.
	/// </summary>
	private  const  int     DEFAULT_COINS_PER_FRAME = 2;
	private  const  int     WARP_COINS_PER_FRAME = 8;
	private  const  int     FEVER_COINS_PER_FRAME = 6;

	private  const  int     TORNADO_COINS_PER_FRAME = 15;

	/// <summary>
	/// Distance per second the boss projectile travels in ProjectileTracking; it is scaled by
	/// Time.deltaTime each frame.
	/// </summary>
	private const float BULLET_SPEED = 1500f;
	/// <summary>
	/// Pixel width of one warp tunnel piece. WarpDistance trims the warp length down to a whole
	/// multiple of it.
	/// </summary>
	private const float WARP_TUNNEL_WIDTH = 626;

	/// <summary>
	/// Changed through SetFeverMode; Update enters the fever section on the first frame this is
	/// true and allowFeverExit is still set.
	/// </summary>
	[SerializeField]	protected bool  feverMode = false;
		public			bool ShouldFever = false;
	/// <summary>
	/// Grows in place of the run distances while in fever; SetFeverMode(false) and
	/// ReturnPlayerToNormalMode reset it to 0.
	/// </summary>
	protected float feverTravelledDistance = 0;
	[SerializeField] private bool playerCanTakeDamage = false;
	/// <summary>
	/// Awake raises any value below 1 to 1. At 0, IsAlive turns false and the per-frame collision
	/// checks stop.
	/// </summary>
	[SerializeField] private int playerHealth = 0;
	[SerializeField] private string enemyProjectileTag = "";
	
	private PlayerAnimController playerAnimController = null;
	/// <summary>
	/// Set by DealDamage and KillzoneDeath and read by Kill, where "Killzone" selects the fall
	/// death and anything else the burn death.
	/// </summary>
	private string damageType = "";
	
	[SerializeField] private PowerUpsHudController powerUpHudController = null;
	
	/// <summary>
	/// Current pickup cap, switched between the constants above by the power-ups.
	/// </summary>
	private int coinsPerFrame = DEFAULT_COINS_PER_FRAME;
	private int coinsCollectedThisFrame = 0;
	public int coinScore = 0;
	
	[SerializeField]	private Collidable vehicleCoinCollider = null;
	[SerializeField]	private Collidable tornadoCoinCollider = null;
	
	[SerializeField]	private GobStateMachine playStateMachine = null;
	[SerializeField]	private GameObject runningState = null;

	[SerializeField]	private GobStateMachine mountedStateMachine = null;
	[SerializeField]	private GameObject mountedStateMounted = null;
	[SerializeField]	private Collidable playerCollider = null;
	
	[SerializeField] private GameObject invincibleState = null;
	[SerializeField] private GobStateMachine invincibleStateMachine = null;
	[SerializeField] private GameObject invincibleStateDeactivate = null;
	[SerializeField] private GameObject invincibleStateFinished = null;
	[SerializeField] private Collidable invincibleCollider = null;


	[SerializeField] private GameObject quickStartState = null;
	[SerializeField] private GobStateMachine quickStartStateMachine = null;
	[SerializeField] private GameObject quickStartStateDeactivate = null;


	[SerializeField] private GameObject superTornadoState = null;
	[SerializeField] private GobStateMachine superTornadoStateMachine = null;
	[SerializeField] private GameObject superTornadoStateDeactivate = null;

	
	[SerializeField] private GameObject warpState = null;
	[SerializeField] private GobStateMachine warpStateMachine = null;
	[SerializeField] private GameObject warpStateInProgress = null;
	[SerializeField] private GameObject warpStateDeactivate = null;
	
	/// <summary>
	/// When true, CanTakeDamage refuses all damage. It is toggled by recovery, tornado, fever,
	/// warp, boss death and run end, and Awake resets it to false whatever the inspector holds.
	/// </summary>
	[SerializeField] private bool godMode = false;
	
	private PlayerPhysics playerPhysics = null;
	[SerializeField] private LocomotionController locoController = null;
	private PlayerPetController playerPetController = null;

	[SerializeField] private PlayerMountController playerMountController = null;
	
	private List<GameObject> playerProjectile;
	
	private ObjectPool objPool = null;
	public Boss bossRef = null;
	
	/// <summary>
	/// Sections in the order they were added. RemoveLevelSection takes the oldest, and GetPlatforms
	/// and GetPlatformsForBoss scan all of them.
	/// </summary>
	private Queue<GameObject> activeLevelSections = new Queue<GameObject>();
	public GameObject lastLevelSectionAdded = null;

	private List<CoinGroup> activeCoinGroups = new List<CoinGroup>();
	
	[SerializeField] public List<Collidable> listOfObstacles = new List<Collidable>();
	[SerializeField] public List<Collidable> listOfCoins   = new List<Collidable>();
	[SerializeField] public List<Collidable> listOfPetCoins = new List<Collidable>();
	/// <summary>
	/// Staging list: the coin and pet-food checks move hits here, and PickUpCoins drains it under
	/// the per-frame cap.
	/// </summary>
	[SerializeField] public List<Collidable> listOfPickedUpCoins = new List<Collidable>();
	[SerializeField] public List<Killzone> listOfKillZones = new List<Killzone>();
	
	private List<string> itemsUsed = new List<string>();

	/// <summary>
	/// Number of hits the shield still absorbs; 0 means no shield.
	/// </summary>
	private int shieldStrength = 0;
	
	/// <summary>
	/// Makes PutPlayerInFeverSection run once per fever; ReturnPlayerToNormalMode sets it back to
	/// true.
	/// </summary>
	private bool allowFeverExit = true;

	//	Transform cache
	private		Transform		_transform		= null;

	/// <summary>
	/// Scratch list shared by both platform builders. Each builder copies the list into its own
	/// array, so clearing it later leaves arrays already handed out unchanged.
	/// </summary>
	[SerializeField] private List<RunnerPlatform> platforms = new List<RunnerPlatform>();
	[SerializeField] private RunnerPlatform[] currentPlatforms = null;
	private bool platformsCached = false;
	private RunnerPlatform[] currentBossPlatforms = null;
	private bool bossPlatformsCached = false;

	/// <summary>
	/// These three flags gate CanDoAbility: no pet ability fires before Init finishes, during a
	/// recovery window, or after the run ends.
	/// </summary>
	private bool amIInitialized = false;
	private bool amIInRecovery = false;
	private bool isRunEnded = false;

	public List<PetAttributes> GetPetAttributes() 
	{
		return playerPetController.PetAttributes;
	}

	private RunnerGameModel initialModel; 
	
	public void SetModel(RunnerGameModel myDM) 
	{
		initialModel = myDM;
	}
	
	public List<string> ItemsUsed {
		get { return itemsUsed; }
	}

	/// <summary>
	/// True from the start of WarpDistance until EndWarp. It blocks magnet, fever, invincibility
	/// and a second warp, and enables the tornado collider branch in CheckCollision.
	/// </summary>
	private bool isWarping = false;
	private float waitForTornadoEnd = 0f;
	
	public bool IsWarping ()
	{ return isWarping; }
	
	private void SetCoinsPerFrame(int newCoinsPerFrame)
	{	coinsPerFrame = newCoinsPerFrame; }

	/// <summary>
	/// Non-null while a pet ability is running. CanDoAbility requires null, so abilities run one at
	/// a time until AbilityDone clears it.
	/// </summary>
	private PetComponent currentPetAbility = null;

	/// <summary>
	/// Stays infinite until AddTravelledDistance first runs with mission data, so neither the
	/// end-of-mission check nor the 50-unit margin in CanDoAbility can trigger before then.
	/// </summary>
	float maxDistance = float.PositiveInfinity; // finite distance set after missionStartScene

	private void Awake()
	{
		// The transform is cached for the per-frame position reads in the collision checks.
		_transform = transform;
		
		playerProjectile = new List<GameObject>();
		// A health of zero or less would make IsAlive false from the start, so a bad inspector
		// value falls back to 1.
		if ( playerHealth <= 0)
		{
			playerHealth = 1;
			Log.Warning( "--- Player health is not set correctly", this);
		}
		feverMode = false;
		
		runDistance = 0.0f;
		distanceTravelled = 0.0f;
		feverTravelledDistance = 0.0f;

		playerAnimController = GetComponent<PlayerAnimController>();	
		playerPetController = GetComponent<PlayerPetController>();
		playerPhysics = GetComponent<PlayerPhysics>();
		
		objPool = FindObjectOfType( typeof(ObjectPool)) as ObjectPool;
		
		godMode = false;

		// The same three handlers are removed in OnDestroy so they don't run on a destroyed
		// component.
		MissionManager.MissionContinueEvent += OnContinueMission;
		MissionManager.MissionFinishedEvent += FinishRun;

		playerMountController.MountSpawnedEvent += OnMountSpawned;
	}
	
	void OnDestroy() 
	{
		MissionManager.MissionContinueEvent -= OnContinueMission;
		MissionManager.MissionFinishedEvent -= FinishRun;
		playerMountController.MountSpawnedEvent -= OnMountSpawned;
	}
	
	/// <summary>
	/// Order matters: animation clips load first, then the mission start distance and items are
	/// applied, and amIInitialized is set before the pet controller finishes.
	/// PlayerInitializedEvent is raised only after pets are ready.
	/// </summary>
	public IEnumerator Init()
	{		
		// WAIT until animation has all clips
		yield return StartCoroutine( playerAnimController.Init());

		if (initialModel != null && initialModel.missionData != null) 
		{
			// set distance to missionStartScene
			distanceTravelled = initialModel.missionData.missionStartPoint;
		}
		
		InitItems();
		
		// The mount's Init is started but not waited on, so pet initialisation proceeds while
		// mount setup may still be running; OnMountSpawned handles the mount whenever it appears.
		StartCoroutine( playerMountController.Init(initialModel));
		
		// set initialized flag, must happen before anything that must happen only once
		// ie. player restarting after mount added
		amIInitialized = true;

		// pet controller should be the last thing initialized
		yield return StartCoroutine( playerPetController.Init(initialModel) );

		if(PlayerInitializedEvent != null)
		{
			PlayerInitializedEvent();
		}
	}
	
	public void InitItems()
	{
		if (initialModel != null)
		{
			if (initialModel.numShields > 0)
			{
				ActivateShield();
			}
			
			// A strength of int.MaxValue absorbs hits one at a time, so in practice the shield
			// never runs out.
			if (initialModel.debugInvincible >= 1)
			{
				ActivateShield(int.MaxValue);
			}
			
			// Thanks to short-circuit evaluation, missionData.bossId is read only when
			// numAttackBonus is positive.
			if (initialModel.numAttackBonus > 0 && initialModel.missionData.bossId > 0) //enable boost only in boss missions
			{
				itemsUsed.Add("4000104");
				// attackMultiplier becomes 0.5, which FireProjectile adds to each shot's damage.
				attackMultiplier = GetAttackMultiplier("4000104");
			}

			if (initialModel.debugStartDistance > 0) // this is from developer console "46" "runToDistance" command
			{
				// The target distance of 0.1 is only a start value: TornadoDuration keeps raising
				// it to debugStartDistance while distanceTravelled is below that value.
				StartTornado( 0.1f, GetComponent<Tornado>().GetTornadoSpeed(), "Normal");
			}
		}
	}
	
	public void InitNewlyPurchasedItems()
	{
		// Counts already in the model were applied by InitItems, so each item is taken from the
		// shop only when the model had none; this keeps items from being applied twice.
		if (initialModel != null)
		{
			// free shield?
			if (initialModel.numShields > 0)
			{
				// we don't have any new items (the shield was counted previously)
			}
			else if (ShopManager.GetNumItems("4000102") > 0)
			{
				ActivateShield();
			}
			
			if (initialModel.numAttackBonus > 0)
			{
				// we don't have any new items (the boost was counted previously)
			}
			else if (ShopManager.GetNumItems("4000104") > 0 && initialModel.missionData.bossId > 0) //enable boost only in boss missions
			{
				itemsUsed.Add("4000104");
				attackMultiplier = GetAttackMultiplier("4000104");
			}

			// no tornadoes at boss missions
			if (initialModel.missionData.bossId <= 0) 
			{
				// The else-if chain starts at most one tornado. The super tornado is preferred
				// over the normal one, and the model's count is checked before the shop's.
				if (initialModel.numSuperTornado > 0)
				{
					itemsUsed.Add("4000105");
					StartTornado(GetComponent<Tornado>().GetSuperTornadoDistance(), GetComponent<Tornado>().GetTornadoSpeed(), "Super");
				}
				else if (ShopManager.GetNumItems("4000105") > 0)
				{
					itemsUsed.Add("4000105");
					StartTornado(GetComponent<Tornado>().GetSuperTornadoDistance(), GetComponent<Tornado>().GetTornadoSpeed(), "Super");
				}
				else if (initialModel.numQuickStart > 0)
				{
					itemsUsed.Add("4000101");
					StartTornado(GetComponent<Tornado>().GetTornadoDistance(), GetComponent<Tornado>().GetTornadoSpeed(), "Normal");
				}
				else if (ShopManager.GetNumItems("4000101") > 0)
				{
					itemsUsed.Add("4000101");
					StartTornado(GetComponent<Tornado>().GetTornadoDistance(), GetComponent<Tornado>().GetTornadoSpeed(), "Normal");
				}
			}
		}
	}
	
	/// <summary>
	/// Hands the mount's skeleton to the animation controller and switches the mount state machine
	/// to its mounted state; HasVehicle reads that state.
	/// </summary>
	private void OnMountSpawned(GameObject mountGob)
	{
		playerAnimController.SetVehicleAnim( mountGob.GetComponentInChildren<SkeletonAnimation>());
		mountedStateMachine.ChangeState( mountedStateMounted );
		// The mount sits 5 units lower on z than the player, and parenting it to the running state
		// makes it follow that state object's transform.
		mountGob.transform.position = new Vector3( transform.position.x, transform.position.y, transform.position.z - 5f );
		mountGob.transform.parent = runningState.transform;
		
		if(MountAddedEvent != null)
		{
			MountAddedEvent();
		}
	}

	//	External code can query this value
	public bool GodMode()
	{
		return godMode;
	}
	
	///////////////////////PET STUFF///////////////////////////////

	IEnumerator TriggerAbility( PetComponent petComponent )
	{
		// Waits for the pet's collection projectile, triggers the pet side of the ability, then
		// starts the player-side effect. Ability types missing from the switch get only the
		// pet-side trigger.
		currentPetAbility = petComponent;
		yield return StartCoroutine( petComponent.CollectionProjectile( gameObject ));

		currentPetAbility.TriggerAbility();
		
		// pet abilities
		PetLogicController.Ability a = currentPetAbility.GetAbility();
		float value = currentPetAbility.GetAbilityValue();
		switch (a)
		{
		case PetLogicController.Ability.Invincible:
			StartInvincible(value);
			break;
		case PetLogicController.Ability.Multiplier:
			StartCoinMultiplier (value, 2f);
			break;
		case PetLogicController.Ability.Warp:
			StartWarp(value, WarpEffect.WarpTrigger.NORMAL);
			break;
		case PetLogicController.Ability.Magnet:
			StartMagnet(value);
			break;
		case PetLogicController.Ability.Fever:
			// The fever level id is the value truncated to an integer string, e.g. 3.7 becomes
			// "3".
			string feverLevelId = ((int)value).ToString();
			StartFever(feverLevelId);
			break;
		}
		
		yield return null;
	}
	
	/// <summary>
	/// Called at the end of each pet effect. Clearing currentPetAbility is what lets Update dequeue
	/// the next ability.
	/// </summary>
	private void AbilityDone()
	{
		if(currentPetAbility != null)
		{
			currentPetAbility.AbilityDone();
			currentPetAbility = null;
		}
		else
		{
			Log.Error("Abiilty Complete, but we didn't have a current ability??");
		}
	}
	
	/// <summary>
	/// Every condition must hold. The distance test keeps abilities from starting within 50 units
	/// of the mission end, and isDoingNonPetAbility blocks them during a boss-triggered warp.
	/// </summary>
	private bool CanDoAbility()
	{
		return amIInitialized && 
			!amIInRecovery && 
			!isRunEnded && 
			MissionManager.IsMissionPlaying() && 
			distanceTravelled < maxDistance - 50f &&
			!isDoingNonPetAbility &&
			currentPetAbility == null &&
			playStateMachine.currentState == runningState;
	}
	
	void OnEnable()
	{}
	
	void OnDisable()
	{}
	
	/// <summary>
	/// Per frame: start at most one queued pet ability, enter the fever section once, repool dead
	/// projectiles, then (while alive and playing) check kill zones, coins and pet food, and
	/// finally resolve pickups. Obstacles are checked in FixedUpdate instead.
	/// </summary>
	public void Update()
	{
		if (CanDoAbility())
		{
			// trigger pet abilities
			if (playerPetController.AbilityQueue.Count > 0)
			{
				StartCoroutine(TriggerAbility(playerPetController.AbilityQueue.Dequeue()));
			}
		}
		
		if (feverMode && allowFeverExit) 
		{
			PutPlayerInFeverSection();
			allowFeverExit = false;
		}
		
		if (playerProjectile.Count > 0)
			CheckPosition();

		if(IsAlive()){
			if (MissionManager.Instance.missionState == MissionManager.MissionState.Playing)
			{
				CheckKillzoneCollision();
				CheckCoinCollision();

				// process eaten pet food projectiles
				if (playerPetController.PetColliders.Count > 0)
					CheckPetCoinCollision();

				// This runs after the hit checks, so coins hit this frame can already resolve in
				// the same frame.
				PickUpCoins();
			}
		}
	}
	
	public void OnChosenAbility(PetComponent petComponent)
	{
		// The head of the queue is always removed. If its ability differs from the chosen
		// component's, nothing triggers, and the dequeued entry is lost after the error is logged.
		PetComponent pcFromQueue = playerPetController.AbilityQueue.Dequeue();
		if (petComponent.GetAbility() == pcFromQueue.GetAbility())
		{
			StartCoroutine(TriggerAbility(petComponent));
		}
		else
		{
			Debug.LogError("petComponent.GetAbility() != pcFromQueue.GetAbility()"); 
		}
	}
	
	/// <summary>
	/// Only this item id gives a bonus: "4000104" yields 0.5, so damage grows by half; any other id
	/// yields 0.
	/// </summary>
	private float GetAttackMultiplier(string itemId)
	{return itemId == "4000104" ? 0.5f : 0f;}

	/// <summary>
	/// Obstacle hits are resolved at the physics rate, and only while health is above 0.
	/// </summary>
	void FixedUpdate()
	{
		if (IsAlive())
		{
			CheckObstacleCollision();
		}
	}
	
	public bool HasVehicle()
	{
		return mountedStateMounted.activeSelf;
	}
	
	public Rect GetCoinCollider()
	{
		return vehicleCoinCollider.GetColliderRect();
	}

	public Rect GetTornadoCollider()
	{
		return tornadoCoinCollider.GetColliderRect();
	}
	
	public Rect GetPlayerCollider()
	{
		return playerCollider.GetColliderRect();
	}
	
	public Rect GetInvincibleCollider()
	{
		return invincibleCollider.GetColliderRect();
	}
	
	public bool InInvincibleState()
	{
		return invincibleState.activeSelf;
	}
	
	public bool InQuickStartState()
	{
		return quickStartState.activeSelf;
	}
	
	public bool InSuperTornadoState()
	{
		return superTornadoState.activeSelf;
	}
	
	public bool InWarpState()
	{
		return warpState.activeSelf;
	}
	
	private void SetGodMode()
	{
		SetGodMode(true);
	}
	
	public void SetGodMode(bool god)
	{
		godMode = god;
	}
	
	public bool CanTakeDamage()
	{
		return (!godMode && !invincibleState.activeSelf );
	}
	
	/// <summary>
	/// The branches are chained with else-if, but each condition also requires an intersection. A
	/// non-matching rect therefore falls through to the next collider, and the result is true if
	/// any applicable collider overlaps; the plain player collider is always tried last. Obstacles
	/// pass false, so the vehicle coin collider never hits them.
	/// </summary>
	private bool CheckCollision(Rect cr, bool allowCoinCollider)
	{
		bool hitSomething = false;
		if (HasVehicle() && allowCoinCollider && Mathfx.IntersectRect( GetCoinCollider(), cr ))
		{
			hitSomething = true;
		}
		else if((InQuickStartState() || InSuperTornadoState() || isWarping) && Mathfx.IntersectRect( GetTornadoCollider(), cr ))
		{
			hitSomething = true;
		}
		else if(InInvincibleState() && Mathfx.IntersectRect( GetInvincibleCollider(), cr ))
		{
			hitSomething = true;
		}
		else if(Mathfx.IntersectRect( GetPlayerCollider(), cr ))
		{
			hitSomething = true;
		}

		return hitSomething;
	}
	
	public void RegisterKillzone(Killzone kz)
	{
		listOfKillZones.Add(kz);
	}
	
	/// <summary>
	/// Each kill zone tests the player's position itself; a hit comes back through KillzoneDeath.
	/// </summary>
	private void CheckKillzoneCollision()
	{
		Vector3 pos = _transform.position;
		for(int i=0; i < listOfKillZones.Count; i++)
			listOfKillZones[i].CheckKillzone(pos);
	}
	
	/// <summary>
	/// Tests obstacles within 300 units behind and 250 units ahead of the player. A normal hit
	/// resolves the first obstacle found and stops the scan. Bounce hits are gathered, and only the
	/// one whose rect centre is nearest the player collider's centre is resolved. Each resolved
	/// obstacle leaves listOfObstacles.
	/// </summary>
	private void CheckObstacleCollision()
	{
		Collidable closestBounceCol = null;
		float closestBounceDist = float.MaxValue;
		
		Collidable c = null;
		float playerX = _transform.position.x;
		for (int i=0; i < listOfObstacles.Count; i++)
		{
			c = listOfObstacles[i];
			
			if (!c.gameObject.activeInHierarchy || !c.Active)
				continue;
			
			// Negative means the obstacle is behind the player: at -300 or less it is skipped, and
			// above +250 ahead it is skipped too.
			float distX = (c._transform.position.x - playerX);
			// not there yet
			if (distX < -300f) continue;

			// Dice obstacles are moved along the current platforms here instead of being
			// collision-tested, and this happens before the ahead-distance cap applies.
			if (c.gameObject.activeInHierarchy && c.quickTag == Collidable.QuickTag.Dice)
			{
				ObstacleWalk oWalk = c.GetComponent<ObstacleWalk>();
				oWalk.RunnerFixedUpdate(GetPlatforms());
				continue;
			}
			
			if (distX > 250f)
			{
				continue;
			}
			
			Rect collidableRect = c.GetColliderRect();
			
			if (CheckCollision(collidableRect, false))
			{
				if (c.quickTag == Collidable.QuickTag.Bounce)
				{
					// continue checking for collisions, then determine which bounce obstacle
					// is closest to the player sprite's collider
					if (!closestBounceCol)
					{
						closestBounceCol = c;
					}
					else
					{
						closestBounceCol = DetermineClosestRect(c, collidableRect, closestBounceCol, closestBounceDist);
					}
					// Stores the squared distance of the current closest bounce obstacle, so the
					// next bounce hit is compared against it.
					closestBounceDist = (closestBounceCol.GetColliderRect().center - GetPlayerCollider().center).sqrMagnitude;
					
					// turn off the collider so we don't hit it again accidentally when second collides
					c.DisableCollider();
					continue;

				}
				else
				{
					// Any bounce obstacle found before this hit is still resolved after the loop.
					c.OnCollision(this);
					listOfObstacles.Remove( c);
					break;
				}
			}
		}

		// do the bounce hit if any;
		if (closestBounceCol)
		{
			closestBounceCol.OnCollision(this);
			listOfObstacles.Remove( closestBounceCol );
		}
	}

	/// <summary>
	/// Scans backwards, so removing the current entry doesn't shift the entries still to be
	/// visited.
	/// </summary>
	private void CheckCoinCollision()
	{
		Collidable c = null;
		float playerX = _transform.position.x;
		for (int i=listOfCoins.Count-1; i >= 0; i--)
		{
			c = listOfCoins[i];
			
			float distX = (c._transform.position.x - playerX);
			if (distX > 250f)
			{
				continue;
			}
			
			// A coin more than 300 units behind has been passed; it is dropped from tracking
			// without a pickup.
			if (distX < -300f) 
			{
				listOfCoins.Remove(c);
				continue;
			}
			
			// Only Coin and BossCoin tags are tested here; coins with other tags stay in the list
			// untouched.
			if (c.quickTag == Collidable.QuickTag.Coin || c.quickTag == Collidable.QuickTag.BossCoin)
			{
				Rect collidableRect = c.GetColliderRect();
				if (CheckCollision(collidableRect, true))
				{
					listOfCoins.Remove(c);
					listOfPickedUpCoins.Add(c);
				}
			}
		}
	}
	
	private void CheckPetCoinCollision()
	{
		Collidable c = null;
		for (int i=0; i < listOfPetCoins.Count; i++)
		{
			c = listOfPetCoins[i];
			
			if (!c.gameObject.activeInHierarchy || !c.Active)
				continue;
			
			if (c.quickTag != Collidable.QuickTag.PetFood)
				continue;
			
			
			// get the rect of this pet food particle
			Rect collidableRect = c.GetColliderRect();
			
			// A food item counts only for a pet of the same faction. PetColliders[j] and
			// PetAttributes[j] are treated as the same pet, so the two lists must stay aligned by
			// index.
			PetFoodEffect petFoodEff = c.GetComponent<PetFoodEffect>();
			for(int j=0; j < playerPetController.PetColliders.Count; ++j)
			{
				if(petFoodEff && 
					playerPetController.PetAttributes[j] &&
					petFoodEff.GetFaction().IsEqual(playerPetController.PetAttributes[j].GetFaction()) && 
					Mathfx.IntersectRect( playerPetController.PetColliders[j].GetColliderRect(), collidableRect ))
				{
					listOfPetCoins.Remove( c );
					listOfPickedUpCoins.Add( c );
				}
			}
			
			
		}

	}
	
	public void FirePetProjectile( int damageAmount, CreatureFaction faction, int targetID )
	{ playerPetController.FirePetProjectile( damageAmount, faction, targetID ); }
	
	public void PetGemCollect( int petPoints,  CreatureFaction faction, int petID )
	{ playerPetController.PetGemCollect( petPoints, faction, petID ); }
	
	public string GetCreatureJSON()
	{ return playerPetController.GetCreatureJSON(); }
	
	
	private void PickUpCoins()
	{
		coinsCollectedThisFrame = 0;
		Collidable c = null;
		// Resolves the newest hits first. Coins play their pickup animation and sound through
		// CoinEffect; any other collidable gets OnCollision instead.
		for(int i=listOfPickedUpCoins.Count-1; i >= 0; i--)
		{
			c = listOfPickedUpCoins[i];
			if (c.quickTag == Collidable.QuickTag.Coin || c.quickTag == Collidable.QuickTag.BossCoin)
			{
				CoinEffect ce = c.GetComponent<CoinEffect>();
				playerAnimController.AnimPickUpCoinAt( c._transform.position, c.quickTag, ce);
				
				// signal the coin to do its pick up sound effect
				ce.PickUpAnim(this);
			}
			else 
			{
				c.OnCollision(this);
			}
			// The entry is removed before the cap check, so the coin that triggers the break has
			// already been processed.
			listOfPickedUpCoins.RemoveAt(i);
			
			if((++coinsCollectedThisFrame) > coinsPerFrame)
				break;
		}
	}
	
	//	Utility function
	private Collidable DetermineClosestRect(Collidable c, Rect cr, Collidable most, float other)
	{
		//	Determine the distance from one center to the other
		float dist = ((cr.center - GetPlayerCollider().center).sqrMagnitude);
		
		// Strictly smaller wins, so on a tie the earlier obstacle is kept.
		if (dist < other)
		{
			most = c;
		}
		return most;
	}
	
	
	public float GetPetScoreMultiplierByFaction()
	{return GetPetScoreMultiplierByFaction(null);}
	
	public float GetPetScoreMultiplierByFaction(CreatureFaction faction )
	{
		// Each pet adds its score multiplier minus 1, so the result is the bonus above 1: pets at
		// 1.5 and 1.2 give 0.7. With no pets, or no pet of a matching faction, the result is 0. A
		// null faction counts every pet.
		float scoreMultiplier = 0;
		for(int i=0; i < playerPetController.PetAttributes.Count; i++ )
		{
			if( faction == null || faction.IsEqual( playerPetController.PetAttributes[i].GetFaction()))
				scoreMultiplier += playerPetController.PetAttributes[i].GetScoreMultiplier() - 1;
		}
		return (scoreMultiplier);
	}
	
	public float GetPetFlyingCoinBonusByFaction()
	{return GetPetFlyingCoinBonusByFaction(null);}
	
	public float GetPetFlyingCoinBonusByFaction(CreatureFaction faction )
	{
		float flyingCoinMultiplier = 0;
		for(int i=0; i < playerPetController.PetAttributes.Count; i++ )
		{
			if( faction == null || faction.IsEqual( playerPetController.PetAttributes[i].GetFaction()))
				flyingCoinMultiplier += playerPetController.PetAttributes[i].GetFlyingStarBonusMultiplier();
		}
		return (flyingCoinMultiplier);
	}
	
	/// <summary>
	/// Matches a pet whose name equals the id's float string, e.g. 12 becomes "12". The first
	/// match's bonus is returned, or 0 if none matches.
	/// </summary>
	public float GetPetFlyingCoinBonusByID( float petID)
	{for(int i=0; i < playerPetController.PetAttributes.Count; i++ ){if(petID.ToString() == playerPetController.PetAttributes[i].name)return playerPetController.PetAttributes[i].GetFlyingStarBonusMultiplier();}return 0f;}
	
	/// <summary>
	/// Scales the glow of each pet whose faction equals the given one; the faction is used without
	/// a null check.
	/// </summary>
	public void GlowPetsByFaction( CreatureFaction faction )
	{for(int i=0; i < playerPetController.PetAttributes.Count; i++ )if( faction.IsEqual( playerPetController.PetAttributes[i].GetFaction()))playerPetController.PetAttributes[i].ScaleGlow();}
	
	public RunnerPlatform[] GetPlatforms()
	{
		// The platform cache is rebuilt only after a section is added or removed; GetPlatformsForBoss
		// keeps its own cache, which also takes the "Air" children.
		if (!platformsCached)
		{
			platforms.Clear();
			
			foreach( GameObject levelSection in activeLevelSections) 
			{
				if (levelSection.CompareTag("Platform"))
				{
					// if turret, etc. we need to recursively look at children
					Transform t = null;
					// Only the section's direct children are examined. A child counts when it has
					// one of the tags and a RunnerPlatform component.
					for (int i=0; i < levelSection.gameObject.transform.childCount; i++)
					{
						t = levelSection.gameObject.transform.GetChild(i);
						if (t.CompareTag("Platform") || t.CompareTag("BasePlatform"))
						{
							if (t.GetComponent<RunnerPlatform>())
							{
								platforms.Add(t.GetComponent<RunnerPlatform>());
							}
						}

					}
				}
				else if (levelSection.GetComponent<RunnerPlatform>())
				{
					platforms.Add(levelSection.GetComponent<RunnerPlatform>());
				}
			}
			
			// Copying to an array separates the result from the scratch list, which either builder
			// clears on its next rebuild.
			currentPlatforms = platforms.ToArray();
			
			platformsCached = true;
		}
		
		return currentPlatforms;
	}
	
	public RunnerPlatform[] GetPlatformsForBoss()
	{
		if (!bossPlatformsCached)
		{
			platforms.Clear();
			
			foreach( GameObject levelSection in activeLevelSections) 
			{
				if (levelSection.CompareTag("Platform"))
				{
					// if turret, etc. we need to recursively look at children
					Transform t = null;
					for (int i=0; i < levelSection.gameObject.transform.childCount; i++)
					{
						t = levelSection.gameObject.transform.GetChild(i);
						// Same scan as GetPlatforms, but children tagged "Air" also count, and the
						// result goes into a separate cache.
						if (t.CompareTag("Platform") || t.CompareTag("BasePlatform") || t.CompareTag("Air"))
						{
							if (t.GetComponent<RunnerPlatform>())
							{
								platforms.Add(t.GetComponent<RunnerPlatform>());
							}
						}

					}
				}
				else if (levelSection.GetComponent<RunnerPlatform>())
				{
					platforms.Add(levelSection.GetComponent<RunnerPlatform>());
				}
			}
			
			currentBossPlatforms = platforms.ToArray();
			
			bossPlatformsCached = true;
		}
		
		return currentBossPlatforms;
	}
	
	public int GetActiveLevelCount()
	{ return activeLevelSections.Count; }
	
	/// <summary>
	/// Both caches are invalidated together, since both are built from the same section queue.
	/// </summary>
	public void MarkPlatformsDirty()
	{
		platformsCached = false;
		bossPlatformsCached = false;
	}
	
	/// <summary>
	/// Marking the caches dirty before the enqueue is harmless, because the rebuild happens lazily
	/// on the next GetPlatforms call.
	/// </summary>
	public void AddLevelSection(GameObject nextSection)
	{
		lastLevelSectionAdded = nextSection;
		MarkPlatformsDirty();
		activeLevelSections.Enqueue( nextSection);
	}
	
	public void AddCoinGroup(CoinGroup nextGroup)
	{
		activeCoinGroups.Add( nextGroup);
	}
	
	/// <summary>
	/// Queue.Dequeue throws InvalidOperationException when no sections remain;
	/// PeekNextLevelSection's Peek throws the same way.
	/// </summary>
	public GameObject RemoveLevelSection()
	{
		MarkPlatformsDirty();
		return activeLevelSections.Dequeue();
	}
	
	/// <summary>
	/// Returns the removed group, or null after logging an error when the list is empty or the
	/// group isn't in it.
	/// </summary>
	public CoinGroup RemoveCoinGroup( CoinGroup coinGroup)
	{
		CoinGroup returnGroup = null;
		if( activeCoinGroups.Count == 0)
		{
			Log.Error( "activeCoinGroups is EMPTY!");
		}
		else if ( activeCoinGroups.Remove( coinGroup))
		{
			returnGroup = coinGroup;
		}
		else
		{
			Log.Error( "CG Not Found: " + coinGroup.name);
		}
		return returnGroup;
	}
	
	public GameObject PeekNextLevelSection()
	{
		return activeLevelSections.Peek();
	}
	
	public bool IsAlive()
	{
		return (playerHealth > 0);
	}
	
	/// <summary>
	/// Kill runs at most once per damage call, and only after the shield and health updates.
	/// </summary>
	private void CheckHealth()
	{
		if (playerHealth <= 0)
		{
			Kill();
		}
	}
	
	/// <summary>
	/// Breaks the shield: strength drops to 0, the sound plays, the visual hides and the item is
	/// recorded as used.
	/// </summary>
	private void DeactivateShield()
	{
		shieldStrength = 0;
		
		Jukebox.PlaySFX("sfx_shield_break_01");
		playerAnimController.HideShield();
		AddShieldToUsedItems();

	}

	/// <summary>
	/// The id is recorded only once, however many times a shield breaks.
	/// </summary>
	private void AddShieldToUsedItems()
	{
		if (!ItemsUsed.Contains("4000102"))
		{
			ItemsUsed.Add("4000102");
		}
	}
	
	public void ActivateShield()
	{
		ActivateShield(1);
	}
	
	/// <summary>
	/// Replaces the current strength instead of adding to it, so a second ActivateShield() leaves
	/// 1.
	/// </summary>
	public void ActivateShield(int shieldHealth)
	{
		shieldStrength = shieldHealth;
		playerAnimController.ShowShield();
	}
	
	private void ModifyPremiumItemSlots(tk2dSprite uiSlot, string newSpriteName)
	{
		uiSlot.SetSprite(newSpriteName);
	}
	
	public void DealDamage(int damage)
	{
		DealDamage(damage, null);
	}
	
	/// <summary>
	/// Damage hits the shield before health. With shieldStrength 1, a hit takes it to 0, the shield
	/// breaks and health is untouched; the player survives, so a 2-second recovery starts. Without
	/// a shield, health 1 and damage 1 leave 0, which triggers Kill.
	/// </summary>
	public void DealDamage(int damage, string lastDamageType)
	{		
		if (!CanTakeDamage())
		{
			return;
		}
		
		damageType = lastDamageType;
		
		// A shield hit always costs exactly one point of strength, whatever the damage amount.
		if (shieldStrength > 0)
		{
			// hit shield first
			shieldStrength--;
			if (shieldStrength <= 0)
			{
				DeactivateShield();
			}
		}
		else
		{
			// shield is out, hurt player
			playerHealth -= damage;
		}
		
		if (playerHealth > 0)
		{
			ActivateRecoveryMode();
		}
		
		CheckHealth();
	}
	
	protected void ActivateRecoveryMode()
	{	StartCoroutine( RecoveryMode()); }
	
	/// <summary>
	/// Holds god mode for 2 seconds. It is set again every frame, so a SetGodMode(false) from
	/// elsewhere during the window is overridden on the next frame. amIInRecovery blocks pet
	/// abilities for the same time.
	/// </summary>
	private IEnumerator RecoveryMode()
	{
		float time = 2f;
		amIInRecovery = true;
		
		// recovery animation
		SetGodMode(true);
		playerAnimController.StartRecoveryMode(time);
		while (time >= 0)
		{
			time -= Time.deltaTime;
			SetGodMode(true);
			yield return null;
		}
		SetGodMode(false);
		playerAnimController.EndRecoveryMode();
		
		amIInRecovery = false;
		yield return null;
	}
	
	protected void AvoidDeath(float duration)
	{
		StartCoroutine(StartAvoidDeath(duration));
	}
	
	/// <summary>
	/// Holds god mode until the duration is used up, subtracting Time.fixedDeltaTime on each frame
	/// the coroutine resumes.
	/// </summary>
	private IEnumerator StartAvoidDeath(float duration)
	{
		float time = duration;
		SetGodMode(true);
		
		while (time >= 0)
		{
			time -= Time.fixedDeltaTime;
			yield return null;
		}
		SetGodMode(false);
		yield return null;
	}
	
	/// <summary>
	/// A plain sum of three additive bonuses: the pets' bonus above 1, the mount's gold multiplier
	/// and the stored gold multiplier.
	/// </summary>
	public float GetTotalMultiplier()
	{
		float petMultiplier = GetPetScoreMultiplierByFaction();
		float mountMultiplier = GetMountGoldMultiplier();
		float goldMultiplier = GetGoldMultipler();
		
		float totalMultiplier = petMultiplier + mountMultiplier + goldMultiplier;
		
		return totalMultiplier;
	}

	public float GetFeverTravelledDistance()
	{
		return feverTravelledDistance;
	}

	public void AddTravelledDistance( float distance)
	{
		// During fever only the fever distance grows. The run distances and their stats freeze, so
		// the end-of-mission check can't be newly crossed in fever.
		if( IsFeverMode())
		{
			feverTravelledDistance += distance;
		}
		else
		{
			runDistance += distance;
			distanceTravelled += distance;

			StatHandler.SetStat( RunnerStats.GetStatName( RunnerStats.RunnerStatType.RunnerStatDistance), Mathf.FloorToInt( runDistance));
			StatHandler.SetStat( RunnerStats.GetStatName( RunnerStats.RunnerStatType.RunnerStatDistanceTravelled), Mathf.FloorToInt( distanceTravelled));
		}

		// maxDistance is reassigned from the mission end point on every call.
		if ( initialModel != null && initialModel.missionData != null) 
		{
			// set distance to max
			maxDistance = initialModel.missionData.missionEndPoint;
		}

		// Crossing the end point raises the static PlayerMaxDistanceEvent, then ends the run.
		if( distanceTravelled > maxDistance )
		{
			if( PlayerMaxDistanceEvent != null) PlayerMaxDistanceEvent();
			FinishRun();
		}
	}

	public void DoBounce()
	{
		DoBounce(1.0f);
	}

	public void DoBounce( float direction)
	{
		// Bounces are ignored during a quick-start tornado and during invincibility.
		if(!InQuickStartState() && !InInvincibleState())
		{
			playerPhysics.Bounce( direction);
			if (locoController)
				locoController.Jump();
		}
	}
	
	private void ResetPlayer()
	{
		playerPhysics.enabled = true;
	}
	
	public void FireProjectile( int damageAmount)
	{
		// Rounded bonus, e.g. damage 10 with attackMultiplier 0.5 becomes 10 + 5 = 15; with a
		// multiplier of 0 the damage is unchanged.
		damageAmount += (int)Mathf.Round(damageAmount*attackMultiplier);

		// Without a boss, no projectile is fired.
		if (bossRef)
		{
			StartCoroutine( ProjectileTracking( bossRef, damageAmount));
		}
	}
	
	// boss mode only
	IEnumerator ProjectileTracking( Boss target, int damage)
	{		
		// Flies a pooled projectile toward the boss until it hits or the object is gone. The boost
		// animation plays when attackMultiplier is positive.
		Jukebox.PlaySFX("sfx_character_launch_attack");
		
		GameObject newPlayerProjectile = objPool.GetItem("playerProjectile", true);
		
		var myAnimation = newPlayerProjectile.GetComponentInChildren<SkeletonAnimation>();
		if(attackMultiplier > 0)
			myAnimation.PlayAnimation("AttackLoopBoost");
		else
			myAnimation.PlayAnimation("AttackLoop");
		
		newPlayerProjectile.transform.position = transform.position;
		
		// pass damage value to projectile
		if (newPlayerProjectile)
		{
			newPlayerProjectile.GetComponent<ProjectileEffect>().damage = damage;
		}
		// The boss is told the incoming damage before the projectile lands.
		if (target)
		{
			// tell boss to ignore for a bit
			target.PreDamageBoss(damage);
		}
		
		// The loop ends when a hit sets the reference to null, or when Unity's null comparison
		// reports the object destroyed.
		while(newPlayerProjectile)
		{
			if (target)
			{
				Vector3 facingVec = target.transform.position - newPlayerProjectile.transform.position;
				newPlayerProjectile.transform.Translate( (facingVec.normalized * BULLET_SPEED) * Time.deltaTime);
			}
			// Hits are tested only while a boss is set. After the boss reference is cleared, the
			// projectile drifts at BULLET_SPEED on every axis until it is destroyed.
			if (bossRef)
			{
				if (CheckHitBoss(newPlayerProjectile))
				{
					newPlayerProjectile = null;
				}
			}
			else
			{
				newPlayerProjectile.transform.Translate( new Vector3( BULLET_SPEED, BULLET_SPEED, BULLET_SPEED) * Time.deltaTime);
			}
			yield return null;
		}
		yield return null;
	}
	
	/// <summary>
	/// A rect overlap deals the projectile's stored damage to the boss with fixed extra arguments,
	/// then starts the impact animation, which repools the projectile.
	/// </summary>
	private bool CheckHitBoss( GameObject newPlayerProjectile)
	{
		bool hitsomething = false;
		if(Mathfx.IntersectRect( newPlayerProjectile.GetComponent<Collidable>().GetColliderRect(), 
		                        bossRef.GetComponent<Collidable>().GetColliderRect()))
		{
			bossRef.DealDamage( newPlayerProjectile.GetComponent<ProjectileEffect>().damage, 0, "White", "Common");
			
			StartCoroutine (PlayExplosion( newPlayerProjectile));
			hitsomething = true;
		}
		return hitsomething;
	}
	
	IEnumerator PlayExplosion( GameObject newPlayerProjectile)
	{
		var myAnimation = newPlayerProjectile.GetComponentInChildren<SkeletonAnimation>();
		// The impact clip is named from the loop clip, e.g. "AttackLoopBoost" becomes
		// "AttackImpactBoost"; the projectile is repooled after the clip completes.
		myAnimation.PlayAnimation (myAnimation.animationName.Replace("Loop", "Impact"), false, true);
		
		while(!myAnimation.state.IsComplete())
			yield return null;
		
		RepoolProjectile( newPlayerProjectile);
		yield return null;
	}
	
	/// <summary>
	/// Returns any tracked projectile that has gone inactive to the pool.
	/// </summary>
	private void CheckPosition()
	{
		for (int i = 0; i < playerProjectile.Count; i++) {
			// skip logic if already deactivated
			if(!playerProjectile[i].activeInHierarchy){
				RepoolProjectile(playerProjectile[i]);
				continue;
			}
		}
	}
	
	/// <summary>
	/// Gives the object back to the pool and stops tracking it.
	/// </summary>
	private void RepoolProjectile(GameObject projectile)
	{
		objPool.PoolItem(projectile);
		playerProjectile.Remove(projectile);
	}
	
	/// <summary>
	/// Bypasses the shield, god mode and CanTakeDamage: health goes straight to 0, and the damage
	/// type selects the fall death.
	/// </summary>
	public void KillzoneDeath()
	{
		playerHealth = 0;
		damageType = "Killzone";
		Kill();
	}
	
	private void Kill()
	{
		// A shield still up at death is recorded as used.
		if (shieldStrength > 0)
		{
			// used up a shield before actually dying
			AddShieldToUsedItems();
		}
		
		if (damageType == "Killzone")
		{
			Jukebox.PlaySFX("sfx_game_over_obstacle");
			playerAnimController.StartFallDeath();
			playerPhysics.allowInput = false;
		}
		else
		{
			Jukebox.PlaySFX("sfx_game_over_obstacle");
			playerAnimController.StartBurnDeath();
			playerPhysics.allowInput = false;
		}
		
		// PlayerDiedEvent is static, so listeners receive every player's death without a reference
		// to the instance.
		if(PlayerDiedEvent != null)
		{
			PlayerDiedEvent();
		}
	}
	
	private int numContinuesUsed = 0;
	public int GetContinuesUsed()
	{return numContinuesUsed;}
	
	/// <summary>
	/// A free continue from sharing doesn't count toward numContinuesUsed. Health returns to 1, and
	/// a recovery window follows.
	/// </summary>
	private void OnContinueMission( bool freeFromShare)
	{
		if(!freeFromShare)
			numContinuesUsed++;
		playerHealth = 1;
		playerPhysics.allowInput = true;
		
		playerAnimController.ShowPlayerSpine();
		if (locoController)
			locoController.StartRun();
		
		ActivateRecoveryMode();
		
		if(ContinuedEvent != null)
		{
			ContinuedEvent();
		}
	}
	
	
	
	private void FinishRun()
	{
		SetGodMode();
		if (speedlines.activeInHierarchy)
			speedlines.SetActive(false);
		
		// Blocks any further pet abilities through CanDoAbility.
		isRunEnded = true;
		var target = playerPetController.petsContainer.transform.position;
		target.x += 1000;
		target.y += 1000;
		// Moves the pets container 1000 units up and right over 5 seconds at a constant rate.
		HOTween.To(playerPetController.petsContainer.transform, 5, new TweenParms().Prop("position", target).Ease(EaseType.Linear));
	}
	
	/// <summary>
	/// Lands first, then restarts running, whenever a locomotion controller is set.
	/// </summary>
	public void JustLanded()
	{
		if (locoController)
			locoController.Land();
		if (locoController)	
			locoController.StartRun();
	}
	
	#region MOUNT IMPLEMENTATIONS
	/// <summary>
	/// Each mount getter returns false or 0 when no mount attributes exist; Unity's bool conversion
	/// makes a missing attributes object count as false.
	/// </summary>
	public bool GetMountTripleJump()
	{
		if (playerMountController.GetMountAttributes())
		return playerMountController.GetMountAttributes().GetAttributeTripleJump();
		return false;
	}
	public bool GetMountEnemyBounce()
	{
		if (playerMountController.GetMountAttributes())
		return playerMountController.GetMountAttributes().GetAttributeBounceOnEnemies();
		return false;
	}
	public bool GetMountSlowLevel()
	{
		if (playerMountController.GetMountAttributes())
		return playerMountController.GetMountAttributes().GetAttributeSlowLevel();
		return false;
	}
	public float GetMountSlowTimeAmount()
	{
		if (playerMountController.GetMountAttributes())
		return playerMountController.GetMountAttributes().GetAttributeSlowTime();
		return 0;
	}
	public float GetMountGoldMultiplier()
	{
		if (playerMountController.GetMountAttributes())
		return playerMountController.GetMountAttributes().GetGoldMultiplier();
		return 0;
	}
	
	#endregion
	
	private float scoreMultiplierAttribute = 0f;
	
	public void SetScoreMultiplier()
	{
	}
	
	/////////////////////
	
	public float GetGoldMultipler() {return scoreMultiplierAttribute;}
	public float GetMagnetExtension() { return playerPetController.GetMagnetExtensionAttribute(); }
	public float GetCoinMultiplierExtension() { return playerPetController.GetCoinMultiplierExtensionAttribute(); }
	public float GetInvincibilityExtension() { return playerPetController.GetInvincibilityExtensionAttribute(); }
	public float GetTornadoExtension() { return playerPetController.GetTornadoExtensionAttribute(); }
	public float GetWarpExtension() { return playerPetController.GetWarpExtensionAttribute(); }

	// Bosses and Tornadoes
	public void SetBossRef(Boss boss)
	{
		// Handlers leave the old boss before joining the new one, so they are never attached
		// twice. Passing null simply detaches them.
		var oldBoss = bossRef;

		bossRef = boss;
		if (oldBoss != null)
		{
			oldBoss.BossDeathAnimationCompleteEvent -= OnBossDied;
			oldBoss.BossDeathEvent -= TurnOnBlackout;
			oldBoss.BossDeathEvent -= DisablePlayerControl;
			oldBoss.BossDeathEvent -= SetGodMode;
		}
		
		if (bossRef != null)
		{
			bossRef.BossDeathAnimationCompleteEvent += OnBossDied;
			bossRef.BossDeathEvent += TurnOnBlackout;
			bossRef.BossDeathEvent += DisablePlayerControl;
			bossRef.BossDeathEvent += SetGodMode;
		}


		// turn off the bonus coin ui on boss
		BonusCoinUI bonusUI = GetComponentInChildren<BonusCoinUI>();
		// The bonus coin UI is hidden on every call, including a call with null.
		if( bonusUI != null)
		{
			bonusUI.gameObject.SetActive( false);
		}

		playerPetController.SetBossRef(boss);
	}
	
	public Boss GetBossRef()
	{
		return bossRef;
	}
	
	[SerializeField] private GameObject blackout = null;
	[SerializeField] private GameObject speedlines = null;
	private void TurnOnBlackout()
	{
		var bossPos = bossRef.gameObject.transform.position;
		bossPos.z = -11f; //boss's death animation happens here
		bossRef.gameObject.transform.position = bossPos;
		// The speedlines stay on until FinishRun turns them off.
		speedlines.SetActive(true);
		
		blackout.SetActive(true);
		
	}
	
	private void TurnOffBlackout()
	{
		blackout.SetActive(false);
	}
	
	/// <summary>
	/// Called on boss death: input stops, and one final jump is applied.
	/// </summary>
	private void DisablePlayerControl()
	{
		playerPhysics.allowInput = false;

		// give the player that last jump into the air
		playerPhysics.BossKillJump();
	}
	
	/// <summary>
	/// Runs after the boss death animation completes: the boss reference is cleared and the
	/// blackout removed.
	/// </summary>
	private void OnBossDied()	
	{
		SetBossRef(null);
		playerPetController.SetBossRef(null);
		TurnOffBlackout();
	}
	
	public float GetEndOfMissionWarpDuration()
	{
		// Remaining mission metres are converted to pixels and divided by 4000. For example, with
		// start 100, end 1100 and runDistance 400, 600 metres remain, times PIXELS_PER_METER,
		// divided by 4000.
		float missionDistance = (initialModel.missionData.missionEndPoint - initialModel.missionData.missionStartPoint);
		float warpSpeed = 4000f;
		float distanceLeftInMeters = missionDistance - runDistance;
		float distanceLeftInPixels = distanceLeftInMeters*LevelGenerator.PIXELS_PER_METER;
		float warpDuration = distanceLeftInPixels / warpSpeed;
		
		return (warpDuration);
	}
	
	#region speciality abilities
	
	private bool CanMagnet()
	{ return ( !isWarping && !InQuickStartState()); }
	
	/// <summary>
	/// Refused during a warp or quick start; in that case no magnet coroutine starts and
	/// AbilityDone is not called.
	/// </summary>
	public void StartMagnet(float duration)
	{
		if (CanMagnet())
		{
			StartCoroutine(MagnetDuration(duration));
		}
	}
	
	/// <summary>
	/// Counts down by frame time, then ends the ability before hiding the magnet.
	/// </summary>
	private IEnumerator MagnetDuration(float time)
	{
		Jukebox.PlaySFX("sfx_get_magnet");
		ShowMagnet();
		
		while (time >= 0)
		{
			time -= Time.deltaTime;
			yield return null;
		}
		AbilityDone();
		DisableMagnet();
		yield return null;
	}
	
	public void DisableMagnet()
	{
		Jukebox.PlaySFX("sfx_power_up_end");
		HideMagnet();
	}

	/// <summary>
	/// Shared by the magnet, tornado and warp: each enables it, and each end path disables it.
	/// </summary>
	public Magnet treasureBoxMagnet = null;
	
	private void ShowMagnet()
	{
		treasureBoxMagnet.enabled = true;
		playerAnimController.ShowMagnet();
	}
	
	private void HideMagnet()	
	{
		treasureBoxMagnet.enabled = false;
		playerAnimController.HideMagnet();
	}
	
	/// <summary>
	/// Set by StartFever; it is the level id chosen for the fever.
	/// </summary>
	public string FeverLevelID {get; private set;}
	public bool IsFeverMode()
	{
		return feverMode;
	}

	/// <summary>
	/// Leaving fever clears the fever distance. Entering it is what Update watches for.
	/// </summary>
	public void SetFeverMode( bool val)
	{ 
		feverMode = val;
		if( !feverMode)
		{
			feverTravelledDistance = 0;
		}
	}
	
	private bool CanFever()
	{ return (!InQuickStartState() && !isWarping ); }
	
	/// <summary>
	/// Refused during quick start or a warp. Otherwise the player is hidden, made damage-proof and
	/// input-free, its colliders are switched off, and the Fever component carries it up.
	/// </summary>
	public void StartFever(string feverLevelId)
	{
		if(CanFever())
		{
			FeverLevelID = feverLevelId;

			SetGodMode(true); // should not be setting manual value like this
			Jukebox.PlaySFX("sfx_fever_start");
			SetCoinsPerFrame(FEVER_COINS_PER_FRAME);
			playerAnimController.StartFeverAnim();
			playerAnimController.HidePlayerSpine();
			playerPhysics.allowInput = false;
			// Fever stays enabled until ReturnPlayerToNormalMode disables it.
			GetComponent<Fever>().enabled = true;
			playerCollider.gameObject.SetActive(false);
			vehicleCoinCollider.gameObject.SetActive(false);
			
			GetComponent<Fever>().TransportPlayerUp();
		}
	}
	
	public void SetPlayersYVelocity( float newVelocity)
	{
		playerPhysics.SetVelocityY( newVelocity);
	}

	/// <summary>
	/// Called once per fever from Update. It raises FeverStartedEvent with 1500 and restores the
	/// visible player, its input and its colliders.
	/// </summary>
	public void PutPlayerInFeverSection()
	{
		if(FeverStartedEvent != null)
		{
			FeverStartedEvent( 1500f );
		}

		SetGodMode(false);
		playerAnimController.EndFeverAnim();
		playerAnimController.ShowPlayerSpine();
		playerAnimController.HideFeverAnim();
		playerPhysics.allowInput = true;
		playerCollider.gameObject.SetActive(true);
		vehicleCoinCollider.gameObject.SetActive(true);
		
		GetComponent<Fever>().ReturnPlayerToScene();
	}
	
	/// <summary>
	/// Ends fever: it restores the coin cap, clears the fever flags, raises FeverEndedEvent with 0,
	/// completes the pet ability and starts a recovery window.
	/// </summary>
	public void ReturnPlayerToNormalMode()
	{
		SetCoinsPerFrame(DEFAULT_COINS_PER_FRAME);
		GetComponent<Fever>().ReturnToNormalLevelGeneration();
		feverMode = false;
		Jukebox.PlaySFX("sfx_fever_end");

		if(FeverEndedEvent != null)
		{
			FeverEndedEvent(0f);
		}

		GetComponent<Fever>().enabled = false;
		feverTravelledDistance = 0;
		allowFeverExit = true;
		AbilityDone();
		ActivateRecoveryMode();
		
	}
	
	private bool CanTornado()
	{ return true; }
	
	/// <summary>
	/// The option string picks the play state: "Super" selects the super tornado state, and
	/// anything else selects quick start.
	/// </summary>
	public void StartTornado(float distance, float speed, string tornadoOption)
	{
		if (tornadoOption == "Super")
		{
			playStateMachine.ChangeState ( superTornadoState);
		}
		else
		{playStateMachine.ChangeState ( quickStartState);}

		StartCoroutine(TornadoDuration(distance, speed, tornadoOption));			
	}
	
	/// <summary>
	/// Pins the player at y = 0 with no vertical velocity and raises QuickStartStartedEvent every
	/// frame. It ends once runDistance passes the target, with movement left to other components.
	/// </summary>
	IEnumerator TornadoDuration(float distance, float speed, string tornadoOption)
	{
		SetGodMode(true);// should not be setting manual value like this
		SetCoinsPerFrame(TORNADO_COINS_PER_FRAME);
		GetComponent<Tornado>().enabled = true;
		playerPhysics.allowInput = false;
		
		tornadoCoinCollider.gameObject.SetActive(true);
		treasureBoxMagnet.enabled = true;
		
		float tornadoSpeed = speed;
		
		// The target is measured in runDistance, which counts from the start of the run, not from
		// the mission start point.
		while (runDistance <= distance)
		{
			SetGodMode(true); //doing this so Fever mode doesn't end if speedDecreased is turned on
			transform.position = new Vector3( transform.position.x, 0.0f, transform.position.z);
			SetPlayersYVelocity (0.0f);
			
			if(QuickStartStartedEvent != null)
			{
				QuickStartStartedEvent( tornadoSpeed );
			}
			
			// Debug start distance: the target is lifted to that value while distanceTravelled is
			// still short of it.
			if (initialModel.debugStartDistance > 0 && distanceTravelled < initialModel.debugStartDistance) //this is from developer console "46" "runToDistance" command
			{
				distance = initialModel.debugStartDistance;
			}
			yield return null;
		}
		DisableTornado(tornadoOption);
		yield return null;
	}
	
	/// <summary>
	/// The option must match the one given to StartTornado so the right sub state machine
	/// deactivates.
	/// </summary>
	public void DisableTornado(string tornadoOption)
	{
		SetCoinsPerFrame(DEFAULT_COINS_PER_FRAME);
		SetGodMode(false);// should not be setting manual value like this
		treasureBoxMagnet.enabled = false;
		
		if (tornadoOption == "Super")
		{	superTornadoStateMachine.ChangeState ( superTornadoStateDeactivate);	}
		else
		{	quickStartStateMachine.ChangeState ( quickStartStateDeactivate);	}

		// Control returns, QuickStartEndedEvent fires with 660, and a recovery window follows.
		playStateMachine.ChangeState ( runningState);
		playerPhysics.allowInput = true;
		
		if( QuickStartEndedEvent != null)
		{
			QuickStartEndedEvent( 660f );
		}
		
		Jukebox.PlaySFX("sfx_power_up_end");
		
		ActivateRecoveryMode();
	}
	
	private bool CanCoinMultiply()
	{ return true; }
	
	/// <summary>
	/// The check always passes. Pets pass a multiplier of 2 with their duration.
	/// </summary>
	public void StartCoinMultiplier(float duration, float value)
	{
		if (CanCoinMultiply())
		{
			StartCoroutine(CoinMultiplierDuration(duration, value));
		}
	}
	
	/// <summary>
	/// Enables the CoinMultiplier component for the duration, then completes the ability before
	/// disabling it.
	/// </summary>
	private IEnumerator CoinMultiplierDuration(float time, float multiplier)
	{
		Jukebox.PlaySFX("sfx_coin_power_up");
		GetComponent<CoinMultiplier>().enabled = true;
		GetComponent<CoinMultiplier>().SetMultiplier(multiplier);
		
		while (time >= 0)
		{
			time -= Time.deltaTime;
			yield return null;
		}
		AbilityDone();
		DisableCoinMultiplier();
		yield return null;
	}
	
	public void DisableCoinMultiplier()
	{GetComponent<CoinMultiplier>().enabled = false;}
	
	
	
	
	private bool CanInvincible()
	{ return ( !InQuickStartState() && !isWarping);	}
	
	/// <summary>
	/// Refused during quick start or a warp; otherwise the invincible state lasts for the duration.
	/// </summary>
	public void StartInvincible(float duration)
	{
		if (CanInvincible())
		{
			StartCoroutine(InvincibleDuration(duration));
		}
	}
	
	/// <summary>
	/// Listeners get the duration, then the invincible state stays active until the countdown ends.
	/// InInvincibleState and CanTakeDamage read that state.
	/// </summary>
	IEnumerator InvincibleDuration(float time)
	{
		if(InvincibleStartedEvent != null)
		{
			InvincibleStartedEvent( time );
		}
		
		playStateMachine.ChangeState ( invincibleState);

		while (time >= 0)
		{
			time -= Time.deltaTime;
			yield return null;
		}
		yield return StartCoroutine(DisableInvincible());
	}
	
	/// <summary>
	/// Deactivates the invincible sub state, returns to running, starts a recovery window, then
	/// raises the end event and completes the ability.
	/// </summary>
	private IEnumerator DisableInvincible()
	{		
		Jukebox.PlaySFX("sfx_power_up_end");
		if (invincibleStateMachine)
			invincibleStateMachine.ChangeState ( invincibleStateDeactivate);

		playStateMachine.ChangeState ( runningState);

		ActivateRecoveryMode();
		
		if(InvincibleEndedEvent != null)
		{
			InvincibleEndedEvent();
		}

		AbilityDone();
		yield return null;
	}

	private bool CanWarp()
	{return (!InQuickStartState() && !isWarping );}
	
	/// <summary>
	/// Set only for boss-triggered warps; it keeps pet abilities from firing during those warps.
	/// </summary>
	private bool isDoingNonPetAbility = false;
	[SerializeField] private Transform groundLayer = null;
	[SerializeField] private Transform warpPortal = null;
	[SerializeField] private Transform warpDestroyPoint = null;
	
	public bool StartWarp(float duration, WarpEffect.WarpTrigger warpTrigger)
	{
		float warpSpeed = GetComponent<Warp>().GetWarpSpeed();
		return StartWarp(duration,warpSpeed, warpTrigger);
	}
	
	/// <summary>
	/// Returns false without side effects when CanWarp fails, for example while a warp is already
	/// running.
	/// </summary>
	public bool StartWarp(float duration, float warpSpeed, WarpEffect.WarpTrigger warpTrigger)
	{
		bool wasWarpActivated = false;
		if (CanWarp()) 
		{
			playStateMachine.ChangeState( warpState);
			SetCoinsPerFrame(WARP_COINS_PER_FRAME);
			var position = warpPortal.position;
			// The portal is snapped to ground height before its position is handed to
			// WarpDistance.
			position.y = 0;
			warpPortal.position = position;		
			
			StartCoroutine(WarpDistance( duration, warpPortal.position, warpSpeed, warpTrigger));
			wasWarpActivated = true;
		}
		return(wasWarpActivated);
	}
	
	IEnumerator WarpDistance(float duration, Vector3 portalPosition, float warpSpeed, WarpEffect.WarpTrigger warpTrigger )
	{
		if (warpTrigger == WarpEffect.WarpTrigger.BOSS)
			isDoingNonPetAbility = true;
		
		Jukebox.PlaySFX("sfx_warp_active_start");
		// Example: duration 2 and speed 1000 give 2000 px; 2000 % 626 = 122, leaving 1878 px,
		// which is 3 tunnels. The target is runDistance plus 1878 px in metres.
		float distanceInPixels = duration * warpSpeed; 
		distanceInPixels -= (distanceInPixels % WARP_TUNNEL_WIDTH);  // whole tunnels only
		float distanceInMeters = distanceInPixels/LevelGenerator.PIXELS_PER_METER;
		float targetDist = runDistance + distanceInMeters;
		float numTunnels = distanceInPixels/WARP_TUNNEL_WIDTH;

		Vector3 cachedPosition = transform.position;
		cachedPosition.y = 0f;
		
		SetGodMode(true);
		isWarping = true;
		playerPhysics.allowInput = false;
		treasureBoxMagnet.enabled = true;

		// play animation
		playerAnimController.StartWarpAnim( distanceInMeters );
		tornadoCoinCollider.gameObject.SetActive(true);

		if(WarpStartedEvent != null)
		{
			// The prefix decrement changes numTunnels itself: the event receives 2 in the example,
			// and the loop below builds 2 tunnel pieces before the exit piece.
			WarpStartedEvent( warpSpeed, portalPosition, --numTunnels, warpTrigger);
		}
		
		// Pieces are laid end to end, each WARP_TUNNEL_WIDTH further along x.
		for( int i = 0; i < numTunnels; ++i)
			{
				usedTunnels.Add( RenderNextTunnelPiece( portalPosition, groundLayer, "WarpTunnel"));
				portalPosition.x += WARP_TUNNEL_WIDTH;
			}
		usedTunnels.Add(RenderNextTunnelPiece(portalPosition, groundLayer, "WarpPortalExit"));

		// Each frame the player is pinned to the cached position with y forced to 0 and zero
		// vertical velocity; only runDistance advances, so the loop relies on another component
		// calling AddTravelledDistance. A warp cut short by EndWarp stops pinning at once.
		while (isWarping && targetDist >= runDistance)
		{
			SetGodMode(true); // just to make sure colliders don't get disabled
			
			transform.position = cachedPosition;
			SetPlayersYVelocity(0.0f);
			// Pieces that have passed the destroy point are returned to the pool while the warp
			// runs.
			for(int i = 0; i < usedTunnels.Count; ++i)
			{
				if( usedTunnels[i].transform.position.x < warpDestroyPoint.position.x)
				{
					ObjectPool.instance.PoolItem( usedTunnels[i]);
				}
			}
			yield return null;
		}
		
		// A warp already cut short by EndWarp isn't ended twice.
		if (isWarping)
			EndWarp();
		
		// The block is lifted only for a boss-triggered warp, and only once this coroutine reaches
		// its end.
		if (warpTrigger == WarpEffect.WarpTrigger.BOSS)
			isDoingNonPetAbility = false;
	}

	/// <summary>
	/// Every tunnel piece built for the current warp; CleanUpTunnels pools them all and empties the
	/// list.
	/// </summary>
	private List<GameObject> usedTunnels = new List<GameObject>();

	/// <summary>
	/// Takes a named piece from the pool, places it at the start position and parents it to the
	/// given transform.
	/// </summary>
	private GameObject RenderNextTunnelPiece( Vector3 startPos, Transform parent, string pieceName)
	{
		GameObject tunnelPiece = ObjectPool.instance.GetItem( pieceName,false, true);
		tunnelPiece.transform.position = startPos;
		tunnelPiece.transform.parent = parent;
		return tunnelPiece;
	}
	
	/// <summary>
	/// Call this to cut the warp short
	/// </summary>
	public void EndWarp()
	{
		// Can end a warp early or at its natural end. It restores colliders, input and the coin
		// cap, completes the ability, returns to running and starts recovery.
		SetCoinsPerFrame(DEFAULT_COINS_PER_FRAME);
		Jukebox.PlaySFX("sfx_power_up_end");
		playerCollider.gameObject.SetActive(true);
		isWarping = false;
		treasureBoxMagnet.enabled = false;

		if (locoController)
			locoController.Jump();
		if (HasVehicle())
		{
			vehicleCoinCollider.gameObject.SetActive(true);
		}

		warpStateMachine.ChangeState( warpStateDeactivate);

		playerPhysics.allowInput = true;

		if(WarpEndedEvent != null)
		{
			WarpEndedEvent( 700f );
		}

		AbilityDone();
		playStateMachine.ChangeState ( runningState);
		ActivateRecoveryMode();
		// Invoke finds the method by name, so renaming CleanUpTunnels breaks this call silently;
		// the delay gives the exit visuals half a second.
		Invoke("CleanUpTunnels", 0.5f);
	}

	/// <summary>
	/// Pools every piece still listed, then clears the list for the next warp.
	/// </summary>
	private void CleanUpTunnels()
	{
		for( int i = 0; i < usedTunnels.Count; ++i)
		{
			ObjectPool.instance.PoolItem( usedTunnels[i]);
		}
		usedTunnels.Clear();
	}

	#endregion
	
	public System.Action MountAddedEvent = null;
	/// <summary>
	/// Fraction of extra damage added in FireProjectile; the tracking projectile's boost animation
	/// also checks it.
	/// </summary>
	public float attackMultiplier=0f;
	public System.Action PlayerInitializedEvent = null;
	/// <summary>
	/// Static events are shared by all instances, unlike the per-instance Action fields around
	/// them.
	/// </summary>
	public static System.Action PlayerDiedEvent = null;
	public static System.Action PlayerMaxDistanceEvent = null;

	public System.Action<float> QuickStartStartedEvent = null;
	public System.Action<float> QuickStartEndedEvent = null;
	public System.Action<float> InvincibleStartedEvent = null;
	public System.Action InvincibleEndedEvent = null;
	public System.Action<float> FeverStartedEvent = null;
	public System.Action<float> FeverEndedEvent = null;
	public System.Action<float,Vector3, float, WarpEffect.WarpTrigger> WarpStartedEvent = null;
	public System.Action<float> WarpEndedEvent = null;
	public System.Action ContinuedEvent = null;
}
