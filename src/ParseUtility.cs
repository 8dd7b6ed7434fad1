/// <summary>
/// Reads enum values from text such as the server's reason codes and stored tutorial steps.
/// </summary>
public class ParseUtility
{
	/// <summary>
	/// The member of enumType named by value (case-sensitive), or null when value names none;
	/// numbers that no member has give null too.
	/// </summary>
	public static System.Enum ParseEnum(System.Type enumType, string value)
	{
		object result;
		if (string.IsNullOrEmpty(value) || !System.Enum.TryParse(enumType, value, false, out result) || !System.Enum.IsDefined(enumType, result))
		{
			return null;
		}
		return (System.Enum)result;
	}
}
