/*
 * Power-up effect that counts one generic and one magnet-specific power-up use, then starts the
 * player's magnet for the base duration plus the player's magnet extension; Start only warns when
 * the base duration is not positive.
 */
using UnityEngine;

public class MagnetEffect : CollisionEffect
{
    public float duration;
    private float tempDuration;

    public override void DoEffect(PlayerComponent player)
    {
        //  track that you used a power up, two track separate powerups specifically
        StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatAnyPowerUp), 1);
        StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatMagnetPowerUp), 1);
        tempDuration = duration;
        tempDuration += player.GetMagnetExtension();
        player.StartMagnet(tempDuration);
    }

    void Start()
    {
        if (duration <= 0) Debug.LogWarning("Your magnet power up has no effect duration", this);
    }
}
