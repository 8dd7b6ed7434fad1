/*
 * Moves the player each fixed step: it finds the platform under the player, applies gravity or
 * lands, moves x toward a target offset and pushes the player back from platform walls it runs
 * into. MissionManager state decides on each step whether full physics runs, the player only snaps
 * to the ground, the player speeds toward a mission-end position, or nothing happens. Jump,
 * Bounce, ForceJump and BossKillJump write velocityY and the jump counter, which FixedUpdate then
 * integrates and resets on landing. Each full step ends by raising PhysicsUpdateEvent with the new
 * position and a target height.
 */
using UnityEngine;

public class PlayerPhysics : BasePhysics
{
	public const bool SHOW_DEBUG_CTRLS = false;
	/// <summary>
	/// Gates only Jump; Bounce, ForceJump and BossKillJump ignore it.
	/// </summary>
	public bool allowInput = true;
	
    /// <summary>
    /// The jump values are written to velocityY; END_MISSION_VELOCITY and FORWARD_VELOCITY are x
    /// distances added per fixed step, not scaled by deltaTime.
    /// </summary>
    private const float FORCE_JUMP_VELOCITY = 2000f;
    private const float BOSSKILL_JUMP_VELOCITY = 1500f;
    private const float JUMP_VELOCITY = 1000f;
    private const float DOUBLE_JUMP_VELOCITY = 800f;
    private const float TRIPLE_JUMP_VELOCITY = 750f;
    private const float BOUNCE_JUMP_VELOCITY = 700f;
    private const float END_MISSION_VELOCITY = 20f;
    private const float FORWARD_VELOCITY = 2f;
    private const float INTRO_VELOCITY = 1f;
	
	/// <summary>
	/// Zero means grounded; each ApplyJump adds one, and landing in FixedUpdate resets it to zero.
	/// </summary>
	private int currentJumpCount;
    private float currentVelocity;
    private PlayerComponent player;
    private Rect playerCollider;
    /// <summary>
    /// Kept across steps so the player stays on it while x still overlaps; it is cleared or
    /// replaced in FixedUpdate.
    /// </summary>
    [SerializeField]
    private RunnerPlatform currentPlatform;
    private float physicsWait;

    /// <summary>
    /// Raised only by Jump, for the first and second jump.
    /// </summary>
    public System.Action PlayerJumpedEvent;
    public System.Action PlayerDoubleJumpedEvent;

    private Vector3 defaultPosition;

    [SerializeField]
    private Transform offscreenPosition;

    private Transform _transform;

    /// <summary>
    /// The x the player moves toward each step: the starting x, or the missionEndPos x once the
    /// mission has ended.
    /// </summary>
    private float desiredXOffset;

    [SerializeField]
    private Transform missionEndPos;

    /// <summary>
    /// Makes the next FixedUpdate snap the player onto a platform before any other physics runs.
    /// </summary>
    private bool forceGroundUpdate;

    /// <summary>
    /// Receives the new position and the target height chosen in FixedUpdate, or 5000 while falling
    /// with no platform.
    /// </summary>
    public System.Action<Vector3, float> PhysicsUpdateEvent;

    void Start()
    {
        currentVelocity = FORWARD_VELOCITY;
        currentJumpCount = 0;

        // The start position is recorded before the player is moved offscreen, so
        // OnContinueMission and the forward movement return to it.
        desiredXOffset = transform.position.x;

        player = GetComponent<PlayerComponent>();

        _transform = transform;

        defaultPosition = transform.position;
        
        forceGroundUpdate = true;

        MissionManager.MissionContinueEvent += OnContinueMission;

        transform.position = offscreenPosition.position;
    }

    void OnDestroy()
    {
        MissionManager.MissionContinueEvent -= OnContinueMission;
    }

    /// <summary>
    /// The collider rect is measured at the current transform; these helpers shift its edges to a
    /// candidate position. Example: with transform x 10, xMin 8 and candidate x 12, the left edge
    /// is 12 - (10 - 8) = 10.
    /// </summary>
    private float GetPlayerLeft(Vector3 position)
    {
        return position.x - (_transform.position.x - playerCollider.xMin);
    }

    private float GetPlayerRight(Vector3 position)
    {
        return position.x + (playerCollider.xMax - _transform.position.x);
    }

    private float GetPlayerTop(Vector3 position)
    {
        return position.y + (playerCollider.yMax - _transform.position.y);
    }

    private float GetPlayerBottom(Vector3 position)
    {
        return position.y - (_transform.position.y - playerCollider.yMin);
    }

    void OnContinueMission(bool freeFromShare)
    {
        // Sets forceGroundUpdate so the next step snaps the player onto a platform at the restored
        // position.
        _transform.position = this.defaultPosition;
        
        forceGroundUpdate = true;
    }

    /// <summary>
    /// Snaps the player vertically onto the first platform whose x span overlaps the player,
    /// resting the collider centre half its height above that platform's GetBottom. If none
    /// overlaps, the previous currentPlatform is used; if there is none, only x and z are kept.
    /// </summary>
    public void WaitFixedUpdate()
    {
        Vector3 playerPosition = _transform.position;

        playerCollider = player.GetPlayerCollider();          
        RunnerPlatform[] activePlatforms = null;
        RunnerPlatform platform = null;

        // Check for bottom
        if (activePlatforms == null)
        {
            activePlatforms = player.GetPlatforms();
        }

        for (int i = 0; i < activePlatforms.Length; i++)
        {
            platform = activePlatforms[i];

            if (DoesPlayerXOverlapWithPlatform(platform, playerPosition))
            {
                currentPlatform = platform;
                break;
            }
        }
        if (currentPlatform)
            playerPosition.y = currentPlatform.GetBottom() + playerCollider.height * 0.5f;

        player.transform.position = playerPosition;
    }
    
    void FixedUpdate()
    {
		float localTargetPlatformBottom = _transform.position.y;
        float platformScrollOffset = _transform.position.x;
        bool missionCanceled = MissionManager.IsMissionCanceled();
        bool missionEnded = MissionManager.IsMissionEnded();
        float finalVelocity = FORWARD_VELOCITY;
        // The branches run in order: mission end and moving to position set speed and fall through
        // to full physics, while ground snapping or a dead or cancelled player end the step early.
        if( missionEnded && player.IsAlive() )
        {
            desiredXOffset = this.missionEndPos.position.x;
            currentVelocity = finalVelocity = END_MISSION_VELOCITY;
        }
        else if ( MissionManager.Instance.missionState == MissionManager.MissionState.PlayerMovingToPosition && player.IsAlive())
        {
            currentVelocity = finalVelocity = END_MISSION_VELOCITY;

            // MissionStart fires once the player comes within one unit of the default x.
            if (this.transform.position.x > this.defaultPosition.x - 1f)
            {
                MissionManager.Instance.MissionStart();
            }
        }
        else if( forceGroundUpdate || ( !MissionManager.IsMissionPlaying() && player.IsAlive( ) ) )
        {
            WaitFixedUpdate();

            forceGroundUpdate = false;

            return;
        }
        else if( !player.IsAlive( ) || missionCanceled )
        {
            return;
        }
        

        
        // We don't want animations bound to framerate	
        float deltaTime = Time.fixedDeltaTime;
        Vector3 playerPosition = _transform.position;


        playerCollider = player.GetPlayerCollider();

        RunnerPlatform[] activePlatforms = null;
        RunnerPlatform platform = null;

        // Landing tolerance below a platform surface: 5.1 normally, 51 when invincible, 102 in god
        // mode.
        float adjustedPositionError = 5.1f;

        if (player.InInvincibleState())
        { 
            adjustedPositionError = 51f;           
        }
        else if (player.GodMode())
        {
            adjustedPositionError = 102f;
        }

		if (currentPlatform && !DoesPlayerXOverlapWithPlatform(currentPlatform, playerPosition))
        {
            currentPlatform = null;
        }

        float playerBottom = GetPlayerBottom(playerPosition);
		bool isFloatingPlatform = false;
        //collided positioning
        if( currentPlatform == null )
		{
            if ( activePlatforms == null )
            { 
                activePlatforms = player.GetPlatforms();             
            }
            
            for( int i = 0; i < activePlatforms.Length; i++ )
                {
                    platform = activePlatforms[i];
                    // Skips platforms whose right edge lies more than PLATFORM_WIDTH ahead of the
                    // player's x.
                    float platformMinX = platform.GetRight() - platformScrollOffset;
                    if( platformMinX > LevelGenerator.PLATFORM_WIDTH )
                    {
                        continue;
                    }

                    isFloatingPlatform = false;
                    // The wider 61.2 tolerance for floating platforms applies only with the normal
                    // 5.1 tolerance.
                    if( platform.IsFloating() && adjustedPositionError == 5.1f )
                    {
                        isFloatingPlatform = true;
                    }

                    if( DoesPlayerXOverlapWithPlatform( platform, playerPosition ) )
                    {
                        // A platform qualifies if the player's bottom is at most the tolerance
                        // below its surface; among qualifiers the highest GetBottom wins. Example:
                        // surface 100, bottom 96, tolerance 5.1: 96 >= 94.9, so it qualifies.
                        if( playerBottom >= platform.GetBottom() - (isFloatingPlatform ? 61.2f : adjustedPositionError) )
                        {
                            if( currentPlatform == null )
                            {
                                currentPlatform = platform;
                            }
                            else
                            {
                                if( platform.GetBottom() > currentPlatform.GetBottom() )
                                {
                                    currentPlatform = platform;
                                }
                            }
                        }
                    }
                }
            }

        if( currentPlatform )
        {
            // Airborne while the next step's bottom stays above the surface: position moves with
            // the old velocity, then gravity updates velocity.
            if( playerBottom + velocityY * deltaTime > ( currentPlatform.GetBottom() ) )
            {
                playerPosition.y += velocityY * deltaTime;
                velocityY += GRAVITY * deltaTime;

                localTargetPlatformBottom = currentPlatform.GetBottom();
            }

            else
            {
                if( currentJumpCount > 0 )
                {
                    currentJumpCount = 0;
                    player.JustLanded();
                }

                velocityY = 0;
                // Landing snaps the bottom exactly onto the surface, which also lifts a player
                // that was up to the tolerance below it.
                playerPosition.y -= playerBottom - currentPlatform.GetBottom();

                // Reports the bottom measured before the snap.
                localTargetPlatformBottom = playerBottom;
            }
        }
        else
        {
            if( !missionEnded )
            {
                playerPosition.y += velocityY * deltaTime;
                velocityY += GRAVITY * deltaTime;
                localTargetPlatformBottom = 5000f;
            }
        }

        // Forward movement
        if( activePlatforms == null )
        {
            activePlatforms = player.GetPlatforms();
        }

        currentVelocity = finalVelocity;
        if( playerPosition.x < desiredXOffset )
        {
            // Steps x toward desiredXOffset without overshoot. Example: x 95, target 100, speed 2
            // gives 97.
            playerPosition.x = Mathf.Min( desiredXOffset, playerPosition.x + currentVelocity );
        }

        // Check if we can move forward
        float playerRight = GetPlayerRight(playerPosition);
        float playerLeft = GetPlayerLeft(playerPosition);
        float movedPlayerBottom = GetPlayerBottom(playerPosition);
        for( int i = 0; i < activePlatforms.Length; i++ )
        {
            // Only Left and Single platforms are treated as walls.
            if( activePlatforms[i].platformType != RunnerPlatform.PlatformType.Left && activePlatforms[i].platformType != RunnerPlatform.PlatformType.Single )
            {
                continue;
            }
            platform = activePlatforms[i];
            //The platform in which is not above the player, OR overlaps to the left.  If the player is lower than the platform, then move player to be next to the platform.
            if( !IsPlayerYAbovePlatform( movedPlayerBottom, platform, playerPosition, true ) && DoesPlayerXOverlapWithPlatform( playerRight, playerLeft, platform, playerPosition ) && playerRight < platform.GetSizeX() )
            {
                isFloatingPlatform = false;
                if( platform.IsFloating() && adjustedPositionError == 5.1f )
                {
                    isFloatingPlatform = true;
                }

                // Uses the bottom from before this step's vertical move. Too far below the
                // surface, the player is pushed back so its right edge meets the platform's left
                // edge; within tolerance it becomes the current platform, and the next step raises
                // the player onto it.
                if( playerBottom < platform.GetBottom() - (isFloatingPlatform ? 61.2f : adjustedPositionError ))
                {
                    playerPosition.x -= playerRight - platform.GetLeft();
                    currentVelocity = 0;
                }
                else
                {
                    currentPlatform = platform;
                }
                // Only the first matching wall platform is handled.
                break;
            }
        }

        _transform.position = playerPosition;

        if(PhysicsUpdateEvent!=null)
        {
            PhysicsUpdateEvent(playerPosition, localTargetPlatformBottom);
        }
    }

    public void SetVelocityY( float newVelocity ) 
    {
        velocityY = newVelocity;
    }

    private bool DoesPlayerXOverlapWithPlatform( RunnerPlatform platform, Vector3 position )
    {
        return BasePhysics.DoesPlayerXOverlapWithPlatform(GetPlayerRight(position), GetPlayerLeft(position), platform, position);
    }

    private bool DoesPlayerXOverlapWithPlatformLeft( RunnerPlatform platform, Vector3 position )
    {
        // Counts overlap only when a player edge lies strictly inside the platform span, so a
        // player wider than the platform on both sides gives false. Returns false for a null
        // platform.
        bool doesOverlap = false;
        if( platform )
        {
            float playerRight = GetPlayerRight( position );
            float playerLeft = GetPlayerLeft( position );
            float leftPlatformLeft = platform.GetLeft();
            float leftPlatformRight = platform.GetRight();

            doesOverlap = ( playerRight > leftPlatformLeft && playerRight < leftPlatformRight ) || ( playerLeft > leftPlatformLeft && playerLeft < leftPlatformRight );
        }
        
        return doesOverlap;
    }

    private bool IsPlayerYAbovePlatform( RunnerPlatform platform, Vector3 position )
    {
        return this.IsPlayerYAbovePlatform( platform, position, false );
    }

    private bool IsPlayerYAbovePlatform( RunnerPlatform platform, Vector3 position, bool checkEquals )
    {
        return IsPlayerYAbovePlatform( GetPlayerBottom( position ), platform, position, checkEquals );
    }

    /// <summary>
    /// checkEquals decides whether resting exactly on the surface counts as above.
    /// </summary>
    private bool IsPlayerYAbovePlatform( float playerBottom, RunnerPlatform platform, Vector3 position, bool checkEquals )
    {
        if( checkEquals )
        {
            return playerBottom >= platform.GetBottom();
        }
        else
        {
            return playerBottom > platform.GetBottom();
        }
    }

    /// <summary>
    /// Returns the new jump count, which Jump passes on as its result.
    /// </summary>
    private int ApplyJump( float velocity )
    {
        velocityY = velocity;

        currentJumpCount += 1;

        return currentJumpCount;
    }

    public void Bounce( float direction = 1f )
    {
        // Resetting first makes a bounce count as a first jump, so one double jump is still
        // possible afterward. A negative direction sends the bounce the other way.
        this.currentJumpCount = 0;

        this.ApplyJump( direction * BOUNCE_JUMP_VELOCITY );
    }
	public bool IsOnGround(){
		return (currentJumpCount <= 0);
	}
	public void ForceJump(){
		// Raises no jump event and does not check allowInput.
		this.ApplyJump(FORCE_JUMP_VELOCITY);
	}
    public void BossKillJump()
    {
        this.ApplyJump(BOSSKILL_JUMP_VELOCITY);
    }
	public int Jump()
	{// 1 = single jump; 2 = double jump
        // Stays 0 when input is blocked, after three jumps, or on a third jump without the mount
        // triple jump; 3 means a triple jump.
        int jumpType = 0;
        if (allowInput)
        {
            switch (currentJumpCount)
            {
                case 0:
                    jumpType = ApplyJump(JUMP_VELOCITY);
                    if (PlayerJumpedEvent != null)
                    {
                        PlayerJumpedEvent();
                    }
                    break;

                case 1:
                    jumpType = ApplyJump(DOUBLE_JUMP_VELOCITY);
                    if (PlayerDoubleJumpedEvent != null)
                    {
                        PlayerDoubleJumpedEvent();
                    }
                    break;

                case 2:
                    if (player.GetMountTripleJump())
                    {
                        jumpType = ApplyJump(TRIPLE_JUMP_VELOCITY);
                    }
                    break;
            }
        }

        return jumpType;
	}
}
