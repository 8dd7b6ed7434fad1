/// <summary>
/// A localized popup text tied to a mission by id, with start and end distances.
/// </summary>
public class MissionPopupTextDataModel : LocalizedDataModel
{
	public int endDistance, missionId, startDistance;
}
