/*
 * Replaces the text of each tk2d text mesh under rootScene, inactive ones included, whose trimmed
 * text equals a localization id. The new text is that id's translated string. It runs once the
 * DMAccessManager singleton exists, from Awake or a later OnEnable, and the flag stops it from
 * repeating.
 */
using System.Collections.Generic;
using UnityEngine;

public class TextMeshLocalization : MonoBehaviour
{
	[SerializeField]
	private GameObject rootScene;

	private bool translatedScene;

	private void Awake()
	{
		translatedScene = false;
		if (Singleton<DMAccessManager>.instance != null)
		{
			TranslateScene();
		}
	}

	private void OnEnable()
	{
		if (!translatedScene && Singleton<DMAccessManager>.instance != null)
		{
			TranslateScene();
		}
	}

	private void TranslateScene()
	{
		List<LocalizationItemDataModel> dataModels = new List<LocalizationItemDataModel>();
		Singleton<DMAccessManager>.instance.GetAll(out dataModels);
		tk2dTextMesh[] textMeshes = rootScene.GetComponentsInChildren<tk2dTextMesh>(true);
		for (int i = 0; i < textMeshes.Length; i++)
		{
			if (string.IsNullOrEmpty(textMeshes[i].text))
			{
				continue;
			}
			string meshText = textMeshes[i].text.Trim();
			for (int j = 0; j < dataModels.Count; j++)
			{
				if (!string.IsNullOrEmpty(dataModels[j].id))
				{
					string id = dataModels[j].id.Trim();
					if (id == meshText)
					{
						textMeshes[i].text = Singleton<LocalizationManager>.instance.Get(id);
						// Commit rebuilds the tk2d mesh so the new text is shown.
						textMeshes[i].Commit();
						break;
					}
				}
			}
		}
		translatedScene = true;
	}
}
