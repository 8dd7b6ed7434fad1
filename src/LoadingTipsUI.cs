/*
 * Each time the object is enabled, shows one random localized tip from the tips data, provided
 * both managers exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadingTipsUI : MonoBehaviour 
{
	[SerializeField] private tk2dTextMesh textMesh;

	private void OnEnable () 
	{
		if(DMAccessManager.instance && LocalizationManager.instance)
		{
			List<TipsDataModel> temp_tdmList = new List<TipsDataModel>();
			DMAccessManager.instance.GetAll<TipsDataModel>(out temp_tdmList);
			
			if(textMesh)
			{
				// Integer Random.Range excludes the upper bound, so any index from 0 to Count-1
				// can be picked.
				textMesh.text = LocalizationManager.instance.Get(temp_tdmList[Random.Range(0,temp_tdmList.Count)].keyDescription);
				textMesh.Commit();
			}
		}
	}
}
