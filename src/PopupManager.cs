using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows popups one at a time; a popup asked for while another is up waits for it to close, unless highDepthPopup
/// was set: that one shows at once, in front. A model is shown on the view of its kind, from the prefab at
/// Resources "Popups/" + the view's class name: the PopupController declaring the model's class
/// (ConnectionErrorPopUpController.Model), else ErrorDialogController, whose Okay and Cancel run onOk and onCancel.
/// A popup with a scene of its own loads that scene additively, and the scene's PopupController takes the model.
/// Closing a popup destroys its view, runs its callback and shows the next one.
/// </summary>
public class PopupManager : MonoBehaviour
{
	public const string PREFAB_FOLDER = "Popups/";
	private const float POPUP_Z = -10f;
	private const float HIGH_DEPTH_Z = -20f;

	// set it before ShowPopup to show that popup at once and in front of the others; ShowPopup clears it
	public static bool highDepthPopup;

	private static PopupManager host;

	private List<PopupDataModel> shown = new List<PopupDataModel>();
	private List<PopupDataModel> waiting = new List<PopupDataModel>();
	private PopupDataModel sceneModel;
	private bool opening;
	private int notificationCount;

	private static PopupManager Host
	{
		get
		{
			if (host == null)
			{
				GameObject go = new GameObject("-PopupManager");
				DontDestroyOnLoad(go);
				host = go.AddComponent<PopupManager>();
			}
			return host;
		}
	}

	/// <summary>
	/// The popups on screen and those waiting.
	/// </summary>
	public static int PopupCount
	{
		get
		{
			Host.Prune();
			return host.shown.Count + host.waiting.Count;
		}
	}

	/// <summary>
	/// The popup views that count themselves while they are up (ModifyNotificationCount).
	/// </summary>
	public static int NotificationCount
	{
		get { return Host.notificationCount; }
	}

	public static void ModifyNotificationCount(int delta)
	{
		Host.notificationCount += delta;
	}

	public static void ShowPopup(PopupDataModel model)
	{
		PopupManager manager = Host;
		model.highDepth = highDepthPopup;
		highDepthPopup = false;
		if (model.highDepth)
		{
			manager.Open(model);
		}
		else
		{
			manager.waiting.Add(model);
			manager.ShowNext();
		}
	}

	public static void ShowPopup(PopupDataModel model, LoadingManager.Scene scene)
	{
		model.highDepth = highDepthPopup;
		highDepthPopup = false;
		Host.sceneModel = model;
		Application.LoadLevelAdditive(scene.ToString());
	}

	/// <summary>
	/// Called by a PopupController when it awakes: a view of a popup scene takes the model waiting for it.
	/// </summary>
	public static void Attach(PopupController view)
	{
		PopupManager manager = Host;
		if (manager.opening || view.model != null || manager.sceneModel == null)
		{
			return;
		}
		view.model = manager.sceneModel;
		manager.sceneModel = null;
		manager.Place(view.model, view);
	}

	/// <summary>
	/// Closes the popup of model (unless it keeps open), runs callback, then shows the next popup.
	/// </summary>
	public static void Close(PopupDataModel model, Action callback)
	{
		PopupManager manager = Host;
		if (!manager.shown.Contains(model))
		{
			return;
		}
		if (!model.keepOpen)
		{
			manager.shown.Remove(model);
			Destroy(model.view.gameObject);
		}
		if (callback != null)
		{
			callback();
		}
		manager.ShowNext();
	}

	private void ShowNext()
	{
		Prune();
		if (shown.Count == 0 && waiting.Count > 0)
		{
			PopupDataModel next = waiting[0];
			waiting.RemoveAt(0);
			Open(next);
		}
	}

	private void Open(PopupDataModel model)
	{
		Type viewType = model.GetType().DeclaringType;
		if (viewType == null || !typeof(PopupController).IsAssignableFrom(viewType))
		{
			viewType = typeof(ErrorDialogController);
		}
		opening = true;
		GameObject go = Instantiate(Resources.Load(PREFAB_FOLDER + viewType.Name, typeof(GameObject))) as GameObject;
		Component view = go.GetComponent(viewType);
		if (view == null)
		{
			view = go.AddComponent(viewType);
		}
		opening = false;
		DontDestroyOnLoad(go);
		PopupController controller = view as PopupController;
		if (controller != null)
		{
			controller.model = model;
		}
		else
		{
			ErrorDialogController dialog = (ErrorDialogController)view;
			if (dialog.titleText != null)
			{
				dialog.Title = model.title;
			}
			if (dialog.messageText != null)
			{
				dialog.Message = model.message;
			}
			if (dialog.iconSprite != null)
			{
				dialog.iconSprite.gameObject.SetActive(model.icon != null);
				if (model.icon != null)
				{
					dialog.iconSprite.SetSprite(model.icon);
				}
			}
			dialog.OkayCallback = delegate()
			{
				Close(model, model.onOk);
			};
			dialog.CancelCallback = delegate()
			{
				Close(model, model.onCancel);
			};
		}
		Place(model, view);
	}

	private void Place(PopupDataModel model, Component view)
	{
		model.view = view;
		Vector3 position = view.transform.position;
		position.z = (model.highDepth ? HIGH_DEPTH_Z : POPUP_Z) - shown.Count;
		view.transform.position = position;
		shown.Add(model);
	}

	// drops the popups whose view was destroyed without closing
	private void Prune()
	{
		shown.RemoveAll(delegate(PopupDataModel model)
		{
			return model.view == null;
		});
	}
}
