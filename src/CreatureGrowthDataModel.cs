/// <summary>
/// Same fields as CharacterGrowthDataModel: cost, level, quantity and a curve string.
/// </summary>
public class CreatureGrowthDataModel : BaseDataModel
{
	public int cost, level, quantity;
	public string curve;
}
