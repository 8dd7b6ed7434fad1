/*
 * A damage effect whose amount is forced to int.MaxValue before every hit.
 */
using UnityEngine;

public class DeathEffect : DamageEffect
{
	public override void DoEffect(PlayerComponent player)
	{
		damageAmount = int.MaxValue;
		base.DoEffect(player);
	}
}
