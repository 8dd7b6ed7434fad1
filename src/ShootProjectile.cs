using UnityEngine;
using System;
using System.Collections.Generic;

public class ShootProjectile : MonoBehaviour
{
    /// <summary>
    /// At most ten bullets can be in flight at once; further shots log an error and are skipped.
    /// </summary>
    private const int PROJECTILE_POOL_SIZE = 10;

    private PlayerComponent player;

    public float fLowerLimit;
    public float fUpperLimit;
    [SerializeField]
    private float fNextShotTime;
    private float fNextShotY;
    public string sProjectileName;
    private GameObject leftSide;

    [SerializeField]
    private List<GameObject> listProjectiles = new List<GameObject>();

    [SerializeField]
    private GameObject projectile;
    private List<GameObject> projectilePool;

    private bool stopped;
    private bool produceBullets = true;

    /// <summary>
    /// A sentinel meaning no height was requested, so Shoot uses the gun's own height.
    /// </summary>
    private float UNSPECIFIED_Y = float.MinValue;

    public void StartGun()
    {
        stopped = false;  
    }

    public void Stop()
    {
        stopped = true;
        foreach(GameObject go in listProjectiles)
        {
            go.SetActive(false);
        }
    }

    void Awake()
    {
        stopped = false;
        fNextShotY = UNSPECIFIED_Y;
        if(!leftSide)
            leftSide = GameObject.Find("XKillzone");

        projectilePool = new List<GameObject>();
        //generate our pool of projectiles
        for(int i = 0; i < PROJECTILE_POOL_SIZE; ++i) 
        {
            GameObject pooledObject = Instantiate(projectile) as GameObject;
            pooledObject.name = projectile.name;
            // Pooled bullets are parented to the kill zone so they move in its space.
            pooledObject.transform.parent = leftSide.transform; // Instance's parent should be the same as the parent of the prefab
            // Bullets start active and are switched off shortly afterwards by DeactivatePool.
            pooledObject.SetActive(true);
            projectilePool.Add(pooledObject);
        }

        //set the next time to shoot.
        fLowerLimit = Mathf.Abs(fLowerLimit);
        fUpperLimit = Mathf.Abs(fUpperLimit);

        if (fLowerLimit == fUpperLimit)
        {
            // Don't need to swap them if they are equal
        }
        else if (fUpperLimit <= fLowerLimit)
        {
            float temp = fLowerLimit;
            fLowerLimit = fUpperLimit;
            fUpperLimit = temp;
        }

        projectile.SetActive(false);
        this.Invoke("DeactivatePool", .1f);
    }

    void DeactivatePool()
    {
        for (int i = 0; i < projectilePool.Count; ++i)
        {
            projectilePool[i].SetActive(false);
        }
    }

    void Update()
    {
        if (!stopped)
        {
            // Firing is driven by the countdown only while it is positive. With both limits at
            // zero no new interval is drawn and the gun stops after one shot.
            if (fNextShotTime > 0)
            {
                fNextShotTime -= Time.deltaTime;
                if (fNextShotTime <= 0)
                {
                    if( produceBullets ) {
                        Shoot();
                    }
                    // Example: limits of 1 and 3 pick the next shot at random between 1 and 3
                    // seconds later.
                    if( (fLowerLimit + fUpperLimit) != 0 )
                    {
                        fNextShotTime = UnityEngine.Random.Range(fLowerLimit, fUpperLimit);
                    }
                }
            }
        }
        // Bullets are still recycled while the gun is stopped.
        if(listProjectiles.Count != 0 )
        {
            HandleProjectiles();
        }
    }

    public void SetPlayer(PlayerComponent pc) {
        player = pc;
        // Handlers are added on every call, so calling this twice subscribes twice.
        player.WarpStartedEvent += WarpStarted;
        player.WarpEndedEvent += WarpEnded;
    }

    void WarpStarted(float desiredSpeed, Vector3 portalPos, float numberTunnels, WarpEffect.WarpTrigger warpTrigger) {
        // During a warp the countdown still runs, but the shot that falls due is skipped.
        produceBullets = false;
    }

    void WarpEnded(float desiredSpeed) {
        produceBullets = true;
    }

    public void DoShot( float yPos )
    {
        //Shoot immediately.
        fNextShotTime = .00001f;
        fNextShotY = yPos;
    }

    void Shoot()
    {
        // elevates gun in case of being eaten by the boss.
        Vector3 pos = transform.position;
        if( fNextShotY != UNSPECIFIED_Y  )
        {
            pos.y = fNextShotY;
            // The requested height is for this shot only.
            fNextShotY = UNSPECIFIED_Y;
        }

        GameObject obj = null;
        foreach(GameObject go in projectilePool)
        {
            // The first inactive pooled bullet is reused.
            if(!go.activeSelf)
            {
                obj = go;
                break;
            }
        }

        if(obj != null)
        {
            Jukebox.PlaySFX( "sfx_boss_fire" );

            obj.SetActive(true);

            // Bullets are placed at a depth of -3 whatever height was chosen.
            pos.z = -3; // Always shoot bullets at the same z as the player
            obj.transform.position = pos; // The gameObject takes on the position of the parent
            obj.transform.parent = leftSide.transform; // Instance's parent should be the same as the parent of the prefab
            obj.transform.rotation = Quaternion.identity;
            
            // Change speed for the gameobject for current level speed; get component every time because prefab changes
            LinearMove prefabLM = obj.GetComponent<LinearMove>();
            prefabLM.SetSpeed(BossBulletManager.GetCurrentBulletSpeed());
            
            // subscribing the bullets on to the level generator for speed refresh
            LevelGenerator.instance.OnUpdateLevelSpeed += prefabLM.OnLevelSpeedUpdated;
            
            listProjectiles.Add(obj);
            // Registers the bullet so the player checks collisions against it until it is
            // recycled.
            player.listOfObstacles.Add(obj.GetComponent<Collidable>());
        }
        else
        {
            Debug.LogError("Couldn't find a projectile to use for the boss");
        }
    }

    //handles the projectiles that are currently shot.
    void HandleProjectiles()
    {
        // Removals are collected first because listProjectiles cannot change while it is being
        // looped over.
        List<GameObject> killThese = new List<GameObject>();
        //if they're disabled,
        foreach (GameObject p in listProjectiles)
        {
            if (!p.activeInHierarchy)
            {
                RepoolProj(p);
                killThese.Add(p);
            }

            // A bullet past the kill zone's x is recycled even if it is still active.
            if( p.transform.position.x < leftSide.transform.position.x ){
                RepoolProj(p);
                killThese.Add( p );
            }
        }
        foreach( GameObject k in killThese ) {
            listProjectiles.Remove( k );
            player.listOfObstacles.Remove( k.GetComponent<Collidable>() );
        }
    }

    void RepoolProj(GameObject proj) {
        LevelGenerator.instance.OnUpdateLevelSpeed -= proj.GetComponent<LinearMove>().OnLevelSpeedUpdated;
        proj.SetActive(false);
    }
}
