using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Raises the score value of coins inside radius and ahead of the player by the current multiplier.
/// </summary>
public class CoinMultiplier : MonoBehaviour
{

    private PlayerComponent player;
    public float radius;

    private List<Collidable> listOfCoins = new List<Collidable>();

    private float multiplier;   // multiplier strength, we can have multiple multipliers but only the highest quality one should take effect

    void Start()
    {
        if (!player)
        {
            player = GetComponent<PlayerComponent>();
        }
    }

    void Update()
    {
        // Shares the player's list instead of copying it, so it always reflects the player's
        // current coins.
        listOfCoins = player.listOfCoins;
        for (int i = 0; i < listOfCoins.Count; i++)
        {
            if (listOfCoins[i].quickTag == Collidable.QuickTag.Coin)
            {
                DetermineDistance(listOfCoins[i], true);
            }
            else if (listOfCoins[i].quickTag == Collidable.QuickTag.BossCoin)
            {
                DetermineDistance(listOfCoins[i], true);
            }
        }
    }

    public void SetMultiplier(float m)
    {
        multiplier = m;
    }

    /// <summary>
    /// Determines the distance.
    /// </summary>
    /// <param name='isIncreasing'>
    /// if we are increasing then we should always check against x. if we user decrement (since dmg can be disable B4 coin), then we alway decrement
    /// </param>
    private void DetermineDistance(Collidable coin, bool isIncreasing)
    {
        CoinEffect effectComponent = coin.GetComponent<CoinEffect>();
        if ((coin.transform.position - transform.position).sqrMagnitude <= radius * radius)
        {
            if (coin.transform.position.x > transform.position.x)
            {
                if (isIncreasing)
                {
                    // Only coins still at their original value are boosted, so a coin is never
                    // multiplied twice. For example, 10 becomes 30 with a multiplier of 3, and
                    // then it is left alone.
                    if (effectComponent.scoreValue == effectComponent.GetOrigScoreValue())
                    {
                        IncreaseCoinValue(effectComponent);
                    }
                }
                else
                {
                    DecreaseCoinValue(effectComponent);
                }
            }
        }
    }

    /// <summary>
    /// Increases the coin value.
    /// </summary>
    /// <param name='coin'>
    /// Coin effect class of the coin to modify.
    /// </param>
    private void IncreaseCoinValue(CoinEffect coin)
    {
        coin.StartMultiplyAnimation(player);    // tell the player we are trying to multiple the coin we're pointing at
        // The multiplier is truncated to int, so 2.9 multiplies by 2, and anything below 1 sets
        // the value to 0.
        coin.scoreValue = coin.GetOrigScoreValue() * (int)multiplier;
    }

    /// <summary>
    /// Decreases the coin value.
    /// </summary>
    /// <param name='coin'>
    /// Coin's script
    /// </param>
    private void DecreaseCoinValue(CoinEffect coin)
    {
        // Only coins still ahead of the player are restored, because coins behind it are already
        // passed.
        if (coin.transform.position.x > transform.position.x)
        {
            if (player.attackMultiplier > 0.0f)
            {
                coin.StartBoostAttackAnimation();
            }
            else
            {
                coin.StartNormalAnimation();
            }
            coin.ResetScoreValue();
        }
    }
}
