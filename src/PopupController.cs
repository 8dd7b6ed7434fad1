using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the popup views that show a model of their own. PopupManager sets model when it opens the view from its
/// prefab; a view in a popup scene takes the model waiting for that scene when it awakes.
/// </summary>
public class PopupController : MonoBehaviour
{
	public PopupDataModel model;

	protected virtual void Awake()
	{
		PopupManager.Attach(this);
	}

	protected virtual IEnumerator Start()
	{
		yield break;
	}

	/// <summary>
	/// PopupManager destroys the view, runs the model's onCancel and shows the next popup; a view it did not open
	/// is destroyed.
	/// </summary>
	public void OnCloseButton()
	{
		if (model != null)
		{
			PopupManager.Close(model, model.onCancel);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
