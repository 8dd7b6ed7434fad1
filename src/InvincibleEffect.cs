/*
 * Counts the pickup in two stats and starts invincibility for the base duration plus the player's
 * invincibility extension. The sum is kept in tempDuration, so duration itself is not changed.
 */
using UnityEngine;

public class InvincibleEffect : CollisionEffect {

    public float duration;
    private float tempDuration;

    public override void DoEffect (PlayerComponent player)
	{
		// stats 
		StatHandler.IncrementStat (RunnerStats.GetStatName (RunnerStats.RunnerStatType.RunnerStatAnyPowerUp), 1);

		StatHandler.IncrementStat (RunnerStats.GetStatName (RunnerStats.RunnerStatType.RunnerStatInvinciblePowerUp), 1);
		// stats changes end

		tempDuration = duration;
		tempDuration += player.GetInvincibilityExtension ();
		player.StartInvincible(tempDuration);
	}

}
