using UnityEngine;

/// <summary>
/// Deals its set damage, never less than MIN_DAMAGE.
/// </summary>
public class DamageEffect : CollisionEffect
{
	private const int MIN_DAMAGE = 1;
	[SerializeField]
	protected int damageAmount;
	
	public override void DoEffect(PlayerComponent player)
	{
		// Game Balance still being worked on, so we will have to ensure damage is at least the amt set
		player.DealDamage(Mathf.Max(MIN_DAMAGE, damageAmount));
	}
}
