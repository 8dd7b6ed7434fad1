/*
 * Applies the coin multiplier power-up on pickup. It counts the pickup in two stats, adds the
 * player's multiplier extension to the base duration and passes that total and the multiplier
 * amount to the player.
 */
using UnityEngine;

public class CoinMultiplierEffect : CollisionEffect
{

    public float duration;
    [SerializeField]
    private float coinValueMultiplierAmount;
    private float tempDuration;

    public override void DoEffect(PlayerComponent player)
    {
        // stats 
        StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatAnyPowerUp), 1);

        StatHandler.IncrementStat(RunnerStats.GetStatName(RunnerStats.RunnerStatType.RunnerStatCoinMultiplierPowerUp), 1);
        // stats changes end

        tempDuration = duration;
        // The sum goes into tempDuration, so duration keeps its base value; for example, a base of
        // 8 with an extension of 2 starts a 10 second multiplier.
        tempDuration += player.GetCoinMultiplierExtension();
        player.StartCoinMultiplier(tempDuration, coinValueMultiplierAmount);
    }

    void Start()
    {
        if (duration <= 0.0f)
        {
            Debug.LogWarning("Your coin multiplier power up has no effect duration", this);
        }
    }

    /// <summary>
    /// Gets the coin value multiplier amount.
    /// </summary>
    /// <returns>
    /// The coin value multiplier amount.
    /// </returns>
    public float GetCoinValueMultiplierAmount()
    {
        return coinValueMultiplierAmount;
    }
}
