/*
 * Pulls nearby coins toward this object. Each frame it reads the player's current coin list and
 * checks every regular or boss coin. A coin within a fixed radius and ahead on the x axis has its
 * CoinMagnetMover turned on and aimed at this transform. When a mover reports arrival, the
 * callback plays the coin's pickup effect for the player and removes the coin from the player's
 * list, so it is not pulled again.
 */
using UnityEngine;
using System.Collections.Generic;

public class Magnet : MonoBehaviour
{
    [SerializeField]
    PlayerComponent player;
    
    float radius = 250f; 
    List<Collidable> listOfCoins = new List<Collidable>();
    /// <summary>
    /// Squared radius, computed in Start (250 × 250 = 62500), lets the range check compare
    /// sqrMagnitude without taking a square root.
    /// </summary>
    float sqrRadius;
    Transform _transform;

    // Use this for initialization
    void Start()
    {
        if (!player)
            Debug.LogWarning("Magnet. Please asign the player to this script!");

        _transform = transform;
        sqrRadius = radius * radius;
    }

    // Update is called once per frame
    void Update()
    {
        listOfCoins = player.listOfCoins;

        for (int i = 0; i < listOfCoins.Count; i++)
        {
            
            if (listOfCoins[i].quickTag == Collidable.QuickTag.Coin)
            {  
                DetermineDistance(listOfCoins[i]);
                      
            }
            else if (listOfCoins[i].quickTag == Collidable.QuickTag.BossCoin)
            {
                DetermineDistance(listOfCoins[i]);
            }

        }
    }

    void DetermineDistance(Collidable coin)
    {
        if ((coin.transform.position - _transform.position).sqrMagnitude <= sqrRadius)
        {
            // Only coins with a larger x than the magnet are pulled; coins already behind it are
            // left alone.
            if (coin.transform.position.x > _transform.position.x)
            {
                CoinMagnetMover coinMagnetMover = coin.GetComponent<CoinMagnetMover>();
                if (coinMagnetMover)
                {
                    coinMagnetMover.enabled = true;
                    coinMagnetMover.SetTargetReachedCallback(CoinCollectedCallback);
                    coinMagnetMover.SetTarget(_transform);
                }
            }
        }
    }

    void CoinCollectedCallback(GameObject coin)
    {
        coin.GetComponent<CoinEffect>().PickUpAnim(player);
        Collidable theCollidable = coin.GetComponent<Collidable>();
        if (theCollidable != null)
        {
            player.listOfCoins.Remove(theCollidable);
        }
    }
}
