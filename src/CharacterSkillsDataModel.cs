/// <summary>
/// Skill row holding only an int skill type beside the inherited id.
/// </summary>
public class CharacterSkillsDataModel : BaseDataModel
{
	public int skillType;
}
