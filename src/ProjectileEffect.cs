/*
 * Damages the player when tagToHit equals the player's tag, then returns the projectile to the
 * ObjectPool found in Start. The tk2d sprite animation plays on Awake and on every enable and is
 * stopped and reset on disable, so a pooled projectile restarts its animation each time it is
 * reused.
 */
using UnityEngine;
using System.Collections;

public class ProjectileEffect : CollisionEffect
{
    public string tagToHit;

    public int damage;

    private ObjectPool objPool;
    private tk2dSpriteAnimator spriteAnim;

    void Awake()
    {
        spriteAnim = GetComponent<tk2dSpriteAnimator>();

        StartAnim();
    }

    void OnEnable()
    {
        StartAnim();
    }

    void OnDisable()
    {
        StopAnim();
    }

    public override void DoEffect(PlayerComponent player)
    {
        if (tagToHit == player.tag)
        {
            player.DealDamage(damage);

            SelectAnimation();
        }
        else if (tagToHit == player.GetBossRef().tag)   // Boss
        {
        }
    }

    void Start()
    {
        objPool = FindObjectOfType(typeof(ObjectPool)) as ObjectPool;

        if (tagToHit == null)
            Debug.LogWarning("-- Needs tag assigned", this);
    }

    private void SelectAnimation()
    {
        // An enemy projectile repools through the ProjectileImpact coroutine, which runs up to its
        // first yield at once; any other projectile repools directly.
        if(GetComponent<Collidable>().quickTag == Collidable.QuickTag.EnemyProj)
        {
            StartCoroutine(ProjectileImpact("Impact"));
        }
        else     // we are a power up projectile. Fire and forget! Hit it and leave it!
        {
            RepoolProjectile();
        }
    }

    private void StopAnim()
    {
        if (spriteAnim)
        {
            spriteAnim.StopAndResetFrame();
        }
    }

    private void StartAnim()
    {
        if (spriteAnim)
        {
            spriteAnim.Play();
        }
    }

    private IEnumerator ProjectileImpact(string animName)
    {
        RepoolProjectile();

        yield return null;
    }

    private void RepoolProjectile()
    {
        objPool.PoolItem(this.gameObject);
    }
}
