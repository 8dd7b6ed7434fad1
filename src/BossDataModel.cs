/// <summary>
/// Boss row: combat stats plus bronze, silver and gold values for blue, green and red.
/// </summary>
public class BossDataModel : LocalizedDataModel
{
	public int assetBundleId, attackPattern, attackSpeed, health, movementPattern;
	public int blueFactBronze, blueFactSilver, blueFactGold;
	public int greenFactBronze, greenFactSilver, greenFactGold;
	public int redFactBronze, redFactSilver, redFactGold;
}
