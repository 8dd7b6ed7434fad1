/// <summary>
/// A content row holding one mount skill type as a number.
/// </summary>
public class MountSkillsDataModel : BaseDataModel
{
	public int skillType;
}
