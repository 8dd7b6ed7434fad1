/// <summary>
/// A mount growth row: cost, level and quantity, with a curve kept as text.
/// </summary>
public class MountGrowthDataModel : BaseDataModel
{
	public int cost, level, quantity;
	public string curve;
}
