/// <summary>
/// The popup shown while one scene gives way to the next: the loading spinner, shown by
/// LoadingManager and hidden by the new scene once it is set up.
/// </summary>
public class LoadingPopupManager
{
	private static int spinnerId = -1;

	public static void ShowSceneTransitionPopUp()
	{
		if (spinnerId < 0)
		{
			spinnerId = LoadingSpinnerManager.ShowLoadingSpinner();
		}
	}

	public static void HideSceneTransitionPopUp()
	{
		if (spinnerId >= 0)
		{
			LoadingSpinnerManager.ClearLoadingSpinner(spinnerId);
			spinnerId = -1;
		}
	}
}
