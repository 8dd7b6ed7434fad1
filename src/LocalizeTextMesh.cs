/*
 * On enable, treats the mesh's current text as a localization key and replaces it with the
 * translation, only once.
 */
using UnityEngine;

public class LocalizeTextMesh : MonoBehaviour 
{
	[SerializeField] private tk2dTextMesh textMesh = null;
	private bool localized = false;
	
	private void OnEnable()
	{
		if(!localized && textMesh != null)
		{
			string stringLoc = LocalizationManager.instance.Get(textMesh.text);
			// Localized is set only when the lookup changed the text, so an unchanged result is
			// retried on the next enable.
			if(stringLoc != textMesh.text)
			{
				textMesh.text = stringLoc;
				textMesh.Commit();
				localized = true;	
			}
		}
	}
}
