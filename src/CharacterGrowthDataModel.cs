/// <summary>
/// Growth row: cost, level and quantity, plus a curve kept as string.
/// </summary>
public class CharacterGrowthDataModel : BaseDataModel
{
	public int cost, level, quantity;
	public string curve;
}
