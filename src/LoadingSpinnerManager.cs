using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadingSpinnerManager {
	private static LoadingSpinnerController loadingSpinnerController;

	private static List<int> displayedPerId = new List<int>();
	private static List<int> canceledPerId = new List<int>();
	private static List<int> neverDisplayPerId = new List<int>();
	private static List<int> knownIds = new List<int>();

	private static bool loadingPopupDisplayed = false;
	private static bool creatingLoadingPopup = false;
	private static int destroyingLoadingPopupCount = 0;

	private static int loadingPopUpId = 1;

	public static int ShowLoadingSpinner() {
		return ShowLoadingSpinner (0f);
	}

	/// <summary>
	/// Ids start at 1 and are never reused. An infinite delay registers the id but never shows it,
	/// so clearing only forgets it.
	/// </summary>
	public static int ShowLoadingSpinner(float delay) {
		int currId = loadingPopUpId++;
		knownIds.Add (currId);
		if (delay == float.MaxValue || float.IsInfinity (delay)) {
			neverDisplayPerId.Add (currId);
			return currId;
		}
		if (delay == 0)
			Singleton<WorkQueue>.instance.StartCoroutine (ShowLoadingSpinnerActual (currId));
		else
			Singleton<WorkQueue>.instance.StartCoroutine (ShowLoadingSpinnerCoroutine(delay, currId));
		
		return currId;
	}

	static IEnumerator ShowLoadingSpinnerCoroutine(float delay, int id) {
		yield return new WaitForSeconds (delay);
		Singleton<WorkQueue>.instance.StartCoroutine (ShowLoadingSpinnerActual (id));
	}

	static IEnumerator ShowLoadingSpinnerActual(int id) {
		// Waits out any scene load or teardown in progress so a show never races them.
		while (creatingLoadingPopup || destroyingLoadingPopupCount != 0)
			yield return 0; // because of the use of AsyncOperation the scene loading calculation can be done in serveral frames.
		// The id was cleared before it could show.
		if (canceledPerId.Remove (id))
			yield break;
		
		displayedPerId.Add (id);
		// The spinner scene is loaded only once, however many ids are displayed.
		if (!loadingPopupDisplayed) {
			loadingPopupDisplayed = true;
			Singleton<WorkQueue>.instance.StartCoroutine (CreateSpinnerSceneCoroutine());
		}
	}

	static IEnumerator CreateSpinnerSceneCoroutine() {
		while (creatingLoadingPopup)
			yield return 0; // because of the use of AsyncOperation the scene loading calculation can be done in serveral frames.
		creatingLoadingPopup = true;

		AsyncOperation asyncLoad = Application.LoadLevelAdditiveAsync (LoadingManager.Scene.LoadingSpinnerScene.ToString ());
		if (asyncLoad != null)
			yield return asyncLoad;

		yield return 0;
		creatingLoadingPopup = false;
	}

	public static void ClearLoadingSpinner(int id) {
		Singleton<WorkQueue>.instance.StartCoroutine (ClearLoadingSpinnerCoroutine (id));
	}
	static IEnumerator ClearLoadingSpinnerCoroutine(int id) {
		// Counted first so that pending shows wait until this clear finishes.
		destroyingLoadingPopupCount++;
		while (creatingLoadingPopup)
			yield return 0; // because of the use of AsyncOperation the scene loading calculation can be done in serveral frames.
		// Unknown or already cleared ids are ignored, so a second clear does nothing.
		if (!knownIds.Remove (id)) {
			destroyingLoadingPopupCount--;
			yield break;
		}
		if (neverDisplayPerId.Remove (id)) {
			destroyingLoadingPopupCount--;
			yield break;
		}
		if (displayedPerId.Remove (id)) {
			// Only the last displayed id tears the spinner down. In that case the counter drops in
			// the destroy callback instead.
			if (displayedPerId.Count == 0 && loadingPopupDisplayed)
				DestroyLoadingSpinnerActual ();
			else
				destroyingLoadingPopupCount--;
		} else {
			// The id is not shown yet; marking it makes the pending show abort.
			canceledPerId.Add (id);
			destroyingLoadingPopupCount--;
		}
	}

	static void DestroyLoadingSpinnerActual() {

		// destroyingLoadingPopupCount is decremented once the controller is destroyed
		if(loadingSpinnerController!=null) {
			loadingSpinnerController.Destroy( () => {
				loadingSpinnerController = null;
				loadingPopupDisplayed = false;
				destroyingLoadingPopupCount--;
				
			});
		}
		else { // can happen that the controller is null when clear is called at the same frame as the create
			destroyingLoadingPopupCount--;
		}
	}

	public static bool RegisterLoadingSpinnerController(LoadingSpinnerController controller){
		// Only the first controller is kept and initialised; later ones get false.
		if (loadingSpinnerController != null)
			return false;
		loadingSpinnerController = controller;
		loadingSpinnerController.Init();
		return true;
	}
}
