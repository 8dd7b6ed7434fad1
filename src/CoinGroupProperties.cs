/*
 * Component holding two public X positions, for a group's first and last coin.
 */
using UnityEngine;

public class CoinGroupProperties : MonoBehaviour
{
    public float firstCoinPositionX;
    public float lastCoinPositionX;
}
