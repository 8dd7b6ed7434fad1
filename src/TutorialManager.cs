/// <summary>
/// Sets up the tutorial when a run starts: the stored step is read back.
/// </summary>
public class TutorialManager
{
	public static void Init()
	{
		TutorialState.Init();
	}
}
