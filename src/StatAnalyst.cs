/// <summary>
/// One condition of a mission goal: a stat of the StatHandler table and the value it must reach.
/// </summary>
public class StatAnalyst
{
	private string name;
	private int thresh;

	public StatAnalyst(string name, int thresh)
	{
		this.name = name;
		this.thresh = thresh;
	}

	public string GetName()
	{
		return name;
	}

	public int GetThresh()
	{
		return thresh;
	}

	public bool IsReached()
	{
		return StatHandler.GetStatValue(name) >= thresh;
	}
}
