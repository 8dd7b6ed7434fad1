using UnityEngine;

public class Tornado : MonoBehaviour
{
    private PlayerComponent player;

    [SerializeField]
    private float tornadoLevelSpeed;

    /// <summary>
    /// This is a fixed distance of 500, unlike the super tornado distance, which comes from the
    /// mission.
    /// </summary>
    private float distance = 500.0f;  // How long will it take us to enter tornado state
    private float superTornadoPercentage = 0.25f;  // % of the distance required to turn into a supertornado.

    void Start()
    {
        if (!player)
        {
            player = GetComponent<PlayerComponent>();
        }
    }

    public float GetTornadoSpeed()
    {
        return tornadoLevelSpeed;
    }

    public float GetTornadoDistance()
    {
        return distance;
    }

    /// <summary>
    /// Gets the super tornado distance. idle percentage should always match with the distance required for this mission.
    /// </summary>
    /// <returns>
    /// The distance.
    /// </returns>
    public float GetSuperTornadoDistance()
    {
        // The result scales with the mission's required distance. For example, 1000 times 0.25
        // gives 250.
        return MissionGoalManager.GetMissionReqDist(RunnerMissionGoalType.RunnerMissionGoal.ToString()) * superTornadoPercentage;
    }
}
