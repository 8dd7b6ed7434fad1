/*
 * Moves a walking obstacle over runner platforms, one fixed step per call to RunnerFixedUpdate,
 * which an outside caller drives with the current platform array. Walking follows a Spine
 * animation loop: prewalk, walk, postwalk, then prewalk again. Each phase's Complete handler
 * detaches itself and starts the next phase, and horizontal motion is applied only during the walk
 * phase. Vertically the obstacle falls until its bottom would pass the surface of the platform
 * under it, then snaps onto that surface. Hitting the side of a facing platform makes it jump or
 * turn back, depending on wallAIType. Level speed events and deactivation change the walk speed
 * and stop the animation loop.
 */
using UnityEngine;

public class ObstacleWalk : BasePhysics
{
	public enum DIRECTION
	{
		/// <summary>
		/// Used as a sign multiplier on the horizontal step, so NONE gives no horizontal movement.
		/// </summary>
		LEFT			= -1,
		NONE			= 0,
		RIGHT			= 1
	};
	public enum WallAI
	{
		Jump,
		Reverse
	};
	
	public enum GapAI
	{
		Jump,
		Reverse,
		Fall
	};
	
	public const string PREWALK = "SideStep1";
	public const string WALK = "SideStep2";
	public const string POSTWALK = "SideStep3";
	
	private const string PREJUMP = "Jump1";
	private const string JUMP = "Jump2";
	private const string POSTJUMP = "Jump3";

	public const float WALK_SPEED = 300.0f;
	
	private const float JUMP_VELOCITY_Y = 1000.0f;
	private const float JUMP_VELOCITY_X = 1000.0f;
	private const float BOUNCE_JUMP_VELOCITY = 700.0f;

	
	[SerializeField]
	private WallAI wallAIType;
	[SerializeField]
	private GapAI gapAIType;

	private DIRECTION walkingDirection = DIRECTION.RIGHT;
	/// <summary>
	/// Ratio of new to old level speed from the last speed event, not a running product; a change
	/// from 10 to 15 gives 1.5, so velocityX becomes 450 the next time it is reset.
	/// </summary>
	private float walkingSpeedAdjustment = 1.0f;
	
	/// <summary>
	/// True only between StartWalk and OnWalkComplete, so the obstacle slides only while the walk
	/// animation plays.
	/// </summary>
	private bool applyWalk;
	
	private float velocityX = WALK_SPEED;

	private ObstacleBehavior obstacleBehavior = null;
	
	private Rect myCollider;
	private SkeletonAnimation myAnimation;
	private Collidable myCollidable;
	
	[SerializeField]
	private RunnerPlatform currentPlatform;
	private float physicsWait;
	
	/// <summary>
	/// Cleared in OnEnable so that the first fixed step after enabling resets velocities, the
	/// platform and the deactivated flag, and starts the animation loop.
	/// </summary>
	private bool bIsInitialized;
	
	private Transform _transform;
	
	private bool deactivated;
	
	LevelGenerator levelGen = null;
	
	void Awake()
	{
		myCollidable = GetComponent<Collidable>();
		obstacleBehavior = GetComponent<ObstacleBehavior>();
		if(obstacleBehavior != null)
		{
			obstacleBehavior.DeactivatedEvent += OnDeactivate;
		}
		myAnimation = obstacleBehavior.Animation;
		
		_transform = transform;
	}
	
	void OnDisable()
	{
		if(levelGen)
		{
			levelGen.OnLevelGenSpeedEventChanged -= HandleOnSpeedEventChanged;
		}
	}
	
	public void SetLevelSpeedLimit(LevelGenerator refLevGen, float levelGenSpeed)
	{
		// Subscription is removed again in OnDisable and OnDestroy, whichever comes first.
		levelGen = refLevGen;
		if(levelGen)
		{
			levelGen.OnLevelGenSpeedEventChanged += HandleOnSpeedEventChanged;
		}
	}
	
    void HandleOnSpeedEventChanged (float oldLevelSpeed, float newLevelSpeed)
    {
		// Only read when velocityX is reset, at initialization or on landing, so a speed change
		// mid-jump takes effect at the next landing.
		walkingSpeedAdjustment = (newLevelSpeed / oldLevelSpeed);
    }
	
	void OnDestroy()
	{
		obstacleBehavior.DeactivatedEvent -= OnDeactivate;
		if(levelGen)
		{
			levelGen.OnLevelGenSpeedEventChanged -= HandleOnSpeedEventChanged;
		}
	}
	
	public void OnEnable()
	{
		walkingSpeedAdjustment = 1.0f;
		bIsInitialized = false;
	}
	
	private void OnDeactivate()
	{
		deactivated = true;
	}
	
	private float GetMyLeft(Vector3 position)
	{
		// Shifts the collider's left edge by how far the given position is from the current
		// transform; with transform x 100, xMin 80 and position x 110 this gives 90.
		return position.x - (_transform.position.x - myCollider.xMin);
	}
	
	private float GetMyRight(Vector3 position)
	{
		return position.x + (myCollider.xMax - _transform.position.x);
	}
	
	private float GetMyTop(Vector3 position)
	{
		return position.y + (myCollider.yMax - _transform.position.y);
	}
	
	private float GetMyBottom(Vector3 position)
	{
		return myCollider.yMin;
	}
	
	/// <summary>
	/// Order matters: initialize, read the collider, find a supporting platform, move vertically,
	/// move horizontally, test walls against the moved edges, then write the transform once.
	/// </summary>
	public void RunnerFixedUpdate(RunnerPlatform[] platforms)
    {
		if(!bIsInitialized)
		{
			deactivated = false;
			currentPlatform = null;
			velocityY = 0;
			velocityX = WALK_SPEED * walkingSpeedAdjustment;
			StartPreWalk();
			bIsInitialized = true;
		}
		
		float dt = Time.fixedDeltaTime;
		
		Vector3 position = transform.position;
		
		// Read every step because the edge helpers measure against this rect.
		myCollider = myCollidable.GetColliderRect();
		RunnerPlatform platform = null;
		
		// if it does not overlap with the platform, set platform to null
		if( currentPlatform != null &&
			!DoesPlayerXOverlapWithPlatform(currentPlatform, position))
		{
			currentPlatform = null;
		}
		
		float my_bottom = GetMyBottom(position);
		
		// looking to the platform of the player
		
		if (currentPlatform == null)
		{
			// First platform in array order that overlaps in x and whose surface is at or below
			// the obstacle's bottom becomes the support.
			for(int i = 0; i < platforms.Length; i++)
			{
				platform = platforms[i];
				if(DoesPlayerXOverlapWithPlatform(platform,position)
					&& my_bottom >= platform.GetBottom())
				{
					currentPlatform = platform;
					break;
				}
			}
		}
		
		// Y - move
		if(currentPlatform)
		{
			// Falls while the next step's bottom stays above the surface; otherwise it lands. With
			// bottom 105, surface 100, velocityY -600 and dt 0.02, 105 - 12 = 93 is not above 100,
			// so it lands.
			if(my_bottom + velocityY*dt > currentPlatform.GetBottom())
			{
				position.y += velocityY*dt;
				velocityY += GRAVITY * dt;
			}
			else
			{
				velocityY = 0;
				velocityX = WALK_SPEED * walkingSpeedAdjustment;
				// Moves the obstacle by the gap so its bottom rests exactly on the surface, e.g.
				// 105 to 100.
				position.y -= my_bottom - currentPlatform.GetBottom();
			}
		}
		else
		{
			position.y += velocityY * dt;
			velocityY += GRAVITY*dt;
		}
		
		if (applyWalk)
		{
			// With speed 300, dt 0.02 and LEFT this is 300 * 0.02 * -1 = -6.
			float deltaX = velocityX * dt * (int)walkingDirection;
			position.x += deltaX;
		}
		
		float my_right	= GetMyRight(position);
		float my_left	= GetMyLeft(position);
		my_bottom		= GetMyBottom(position);

		// X - move
		if(walkingDirection != DIRECTION.NONE)
		{
			// Only platforms facing the walking direction can block: Right-type when walking left,
			// Left-type when walking right.
			for(int i = 0; i < platforms.Length; i++)
			{
				if((walkingDirection == DIRECTION.LEFT) &&
					(platforms[i].platformType != RunnerPlatform.PlatformType.Right))
					continue;
				if((walkingDirection == DIRECTION.RIGHT) &&
					(platforms[i].platformType != RunnerPlatform.PlatformType.Left))
					continue;
				
				platform = platforms[i];
				// A platform counts as a wall when the obstacle is below its surface and overlaps
				// it in x; the break stops at the first such platform in array order.
				if(!IsPlayerYAbovePlatform(my_bottom, platform, position, true)
					&& BasePhysics.DoesPlayerXOverlapWithPlatform(my_right, my_left, platform, position))
				{
					if (walkingDirection == DIRECTION.LEFT)
					{
						if (my_left > platform.GetSizeX())
						{
							position.x += my_left - platform.GetRight();
							if (wallAIType == WallAI.Jump)
							{
								Jump();
							}
							else if (wallAIType == WallAI.Reverse)
							{
								ReverseDirection();
							}
							break;
						}
					}
					else if (my_right < platform.GetSizeX())
					{
						position.x -= my_right - platform.GetLeft();
						if (wallAIType == WallAI.Jump)
						{
							Jump();
						}
						else if (wallAIType == WallAI.Reverse)
						{
							ReverseDirection();
						}
						break;
					}
				}
			}
		}

		transform.position = position;
	}
	
	private bool DoesPlayerXOverlapWithPlatform(RunnerPlatform platform, Vector3 position)
	{
		return BasePhysics.DoesPlayerXOverlapWithPlatform(
			GetMyRight(position),
			GetMyLeft(position),
			platform,
			position);
	}
	
	private bool IsPlayerYAbovePlatform(RunnerPlatform platform, Vector3 position)
	{
		return IsPlayerYAbovePlatform(
			platform,
			position,
			false);
	}
	
	private bool IsPlayerYAbovePlatform(RunnerPlatform platform, Vector3 position, bool checkEquals)
	{
		return IsPlayerYAbovePlatform(GetMyBottom(position), platform, position, checkEquals);
	}
	
	private bool IsPlayerYAbovePlatform(float playerBottom, RunnerPlatform platform, Vector3 position, bool checkEquals)
	{
		if(checkEquals)
		{
			// checkEquals decides whether resting exactly on the surface counts as above.
			return (playerBottom >= platform.GetBottom());
		}
		
		return (playerBottom > platform.GetBottom());
	}
	
	private void ApplyJump(float velocity)
	{
		// Sets only the vertical velocity; the landing branch of RunnerFixedUpdate later zeroes
		// it.
		velocityY = velocity; 
	}
  
	public void Bounce()
	{
		ApplyJump(BOUNCE_JUMP_VELOCITY);
	}
	
	public void Jump()
	{
		ApplyJump(JUMP_VELOCITY_Y);
	}
	
	public void ReverseDirection()
	{
		// NONE is treated like RIGHT here and becomes LEFT.
		if(walkingDirection == DIRECTION.LEFT)
		{
			walkingDirection = DIRECTION.RIGHT;
		}
		else
		{
			walkingDirection = DIRECTION.LEFT;
		}
	}
	
	protected bool PlayAnimationWithFaction (SkeletonAnimation anim, string name, bool loop)
	{
		bool success = false;
		// Returns false and plays nothing when the animation is missing or the name is empty;
		// otherwise the faction string may be appended, e.g. PREWALK plus the faction name.
		if (anim && !string.IsNullOrEmpty(name))		
		{
			if(obstacleBehavior.AppendFactionToAnim)
			{
				name += obstacleBehavior.GetFaction().FactionToString();
			}
			anim.PlayAnimation(name, loop, true);
			success = true;
		}
		return success;
	}
	
	public void StartPreWalk ()
	{
		if (!deactivated)
		{
			PlayAnimationWithFaction(myAnimation, PREWALK, false);
			// The handler detaches itself on completion, so only one phase handler is attached at
			// a time; once deactivated, no new phase starts and the loop ends.
			myAnimation.state.Complete += OnPrewalkComplete;
		}
	}
	
	private void OnPrewalkComplete (Spine.AnimationState state, int trackIndex, int loopCount)
	{
		myAnimation.state.Complete -= OnPrewalkComplete;
		StartWalk();
	}
	
	private void StartWalk ()
	{
		if (!deactivated)
		{
			applyWalk = true;
			PlayAnimationWithFaction(myAnimation, WALK, false);
			myAnimation.state.Complete += OnWalkComplete;
		}
	}
	
	private void OnWalkComplete (Spine.AnimationState state, int trackIndex, int loopCount)
	{
		myAnimation.state.Complete -= OnWalkComplete;
		// Cleared before postwalk starts, so the obstacle stands still through POSTWALK and the
		// next PREWALK.
		applyWalk = false;
		StartPostWalk();
	}
	
	private void StartPostWalk ()
	{
		if (!deactivated)
		{
			PlayAnimationWithFaction(myAnimation, POSTWALK, false);
			myAnimation.state.Complete += OnPostWalkComplete;
		}
	}
	
	private void OnPostWalkComplete (Spine.AnimationState state, int trackIndex, int loopCount)
	{
		myAnimation.state.Complete -= OnPostWalkComplete;
		StartPreWalk();
	}
}
