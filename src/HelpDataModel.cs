/// <summary>
/// Inherits everything from LocalizedDataModel and adds no members.
/// </summary>
public class HelpDataModel : LocalizedDataModel
{
}
