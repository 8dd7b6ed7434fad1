/*
 * Counts the pickup in the any-power-up and fever stats, then starts the player's fever, passing
 * the string "1" unchanged.
 */
using UnityEngine;

public class FeverEffect : CollisionEffect
{

    public override void DoEffect(PlayerComponent player)
    {
        // stats 
        StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatAnyPowerUp), 1);

        StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatFeverPowerUp), 1);
        // stats changes end

        player.StartFever("1");
    }
}
