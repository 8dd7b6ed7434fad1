using System;
using UnityEngine;

/// <summary>
/// What a popup shows and what its buttons do; PopupManager.ShowPopup puts it on a view. onOk belongs to the
/// confirming button, onCancel to the other one; a popup with one button runs its callback from the close button too.
/// No view shows a button label from the model, so the factories' button texts go unused. A view of its own (a
/// PopupController) may take a subclass with more fields.
/// </summary>
public class PopupDataModel
{
	/// <summary>
	/// The forced update the server asks for: the popup's texts and the store page its button opens.
	/// </summary>
	public class BinaryUpdateRequiredConfig
	{
		public string title;
		public string message;
		public string buttonTitle;
		public string updateUrl;

		public BinaryUpdateRequiredConfig(string title, string message, string buttonTitle, string updateUrl)
		{
			this.title = title;
			this.message = message;
			this.buttonTitle = buttonTitle;
			this.updateUrl = updateUrl;
		}
	}

	public string title;
	public string message;
	// sprite name of the icon, null for none
	public string icon;
	public Action onOk;
	public Action onCancel;
	// the buttons run their callback and the popup stays (forced update)
	public bool keepOpen;
	// set by PopupManager: shown in front of the others, and the view showing this model
	public bool highDepth;
	public Component view;

	public static PopupDataModel Ok(string title, string message)
	{
		return Ok(title, message, (Action)null);
	}

	public static PopupDataModel Ok(string title, string message, Action callback)
	{
		return One(title, message, null, callback);
	}

	public static PopupDataModel Ok(string title, string message, string icon)
	{
		return Ok(title, message, icon, null, null);
	}

	public static PopupDataModel Ok(string title, string message, string icon, Action onDismiss, Action onClose)
	{
		PopupDataModel model = Make(title, message, onDismiss, onClose);
		model.icon = icon;
		return model;
	}

	public static PopupDataModel NoYes(string title, string message, Action yes, Action no)
	{
		return Full(title, message, null, no, null, yes);
	}

	public static PopupDataModel One(string title, string message, string button, Action callback)
	{
		return Make(title, message, callback, callback);
	}

	/// <summary>
	/// Two buttons: the first is the dismissing one (Cancel), the second the confirming one (Okay).
	/// </summary>
	public static PopupDataModel Full(string title, string text, string button1, Action callback1, string button2, Action callback2)
	{
		return Make(title, text, callback2, callback1);
	}

	public static PopupDataModel BinaryUpdateRequired(BinaryUpdateRequiredConfig config)
	{
		Action openStore = delegate()
		{
			Application.OpenURL(config.updateUrl);
		};
		PopupDataModel model = One(config.title, config.message, config.buttonTitle, openStore);
		model.keepOpen = true;
		return model;
	}

	public static PopupDataModel Maintenance(string message)
	{
		return One(Text("ui_maintenance_title"), message, null, null);
	}

	public static PopupDataModel NetworkError(Action callback)
	{
		return One(Text("ui_network_error_title"), Text("ui_network_error_description"), null, callback);
	}

	public static PopupDataModel NetworkErrorNonFatal(Action callback)
	{
		return NetworkError(callback);
	}

	public static PopupDataModel NetworkErrorLoginScene(Action callback)
	{
		return One(Text("ui_login_error_title"), Text("ui_login_error_description"), null, callback);
	}

	public static PopupDataModel OutOfSync(Action callback)
	{
		return One(Text("ui_notification_popup_error_title"), Text("ui_notification_popup_error_description"), null, callback);
	}

	private static PopupDataModel Make(string title, string message, Action onOk, Action onCancel)
	{
		PopupDataModel model = new PopupDataModel();
		model.title = title;
		model.message = message;
		model.onOk = onOk;
		model.onCancel = onCancel;
		return model;
	}

	private static string Text(string key)
	{
		return Singleton<LocalizationManager>.instance.Get(key);
	}
}
