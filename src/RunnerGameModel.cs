/// <summary>
/// What the map hands the runner scene (through LoadingManager.persistentStore): the mission, the
/// mount (vehicleID -1 for none), the pets, the items owned and the debug options.
/// </summary>
public class RunnerGameModel
{
	public string payload;
	public MissionDataModel missionData;
	public int vehicleID = -1;
	public string[] petIDs;
	public int numQuickStart;
	public int numShields;
	public int numSilverCoinBonus;
	public int numAttackBonus;
	public int numSuperTornado;
	public int debugInvincible;
	public int debugStartDistance;

	public RunnerGameModel()
	{
	}

	public RunnerGameModel(RunnerGameModel other)
	{
		payload = other.payload;
		missionData = other.missionData;
		vehicleID = other.vehicleID;
		petIDs = other.petIDs;
		numQuickStart = other.numQuickStart;
		numShields = other.numShields;
		numSilverCoinBonus = other.numSilverCoinBonus;
		numAttackBonus = other.numAttackBonus;
		numSuperTornado = other.numSuperTornado;
		debugInvincible = other.debugInvincible;
		debugStartDistance = other.debugStartDistance;
	}
}
