using UnityEngine;

public class GoldDisplay : MonoBehaviour
{
    private GameObject player;
    private PlayerComponent playerComp;

    private tk2dTextMesh goldText;
    private float points;
    private float gold;

    /// <summary>
    /// nbDecimal is passed as the whole format string, "0 Gold!", where the 0 is a digit
    /// placeholder, so gold is shown as a whole number followed by " Gold!".
    /// </summary>
    private int nbDecimal = 0;
    public float distancePointValue;
    public float coinPtValue;

    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start () 
    {
        // With distancePointValue at 0, distance adds nothing and only coins score.
        if (distancePointValue == 0)
        {
            Debug.Log("--- Meters are set to not be worth any points.");
        }

        goldText = GetComponent<tk2dTextMesh>();

        if (!player)
        {
            player = GameObject.FindGameObjectWithTag("Player");
        }

        if (player)
        {
            playerComp = player.GetComponent<PlayerComponent>();
        }
	}

    void Update()
    {
        points = CalculatePoints();
        gold = CalculateGold(points);
        goldText.text = gold.ToString(Mathf.Clamp(nbDecimal, 0, 10) + " Gold!");
        goldText.Commit();
    }

    /// <summary>
    /// Calculates the points.
    /// </summary> 
    /// <returns>
    /// The total points.
    /// </returns>
    private float CalculatePoints()
    {
        // Only coin points are scaled by the multiplier; distance points are not. For example, 10
        // coins * 5 * 2 + 300 m * 1 = 400 points.
        return playerComp.coinScore * coinPtValue * playerComp.GetTotalMultiplier() + playerComp.distanceTravelled * distancePointValue;
    }

    /// <summary>
    /// Calculates the gold amount.
    /// </summary>
    /// <param name="pts">
    /// The pts.
    /// </param>
    /// <returns>
    /// The total gold.
    /// </returns>
    private float CalculateGold(float pts)
    {
        // Rounds up per 100 points, so 1 point gives 1 gold and 400 points give 4.
        return Mathf.Ceil(pts /100);
    }
}
