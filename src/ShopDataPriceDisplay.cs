using UnityEngine;
using System.Collections.Generic;

public class ShopDataPriceDisplay : MonoBehaviour 
{
	[SerializeField] private tk2dTextMesh textMesh;
	
	private void Awake()
	{
		List<ShopDataModel> constinues = new List<ShopDataModel>();
		DMAccessManager.instance.GetAll<ShopDataModel>(out constinues);
		// Each entry overwrites the text, so only the last entry's num stays visible.
		for(int i = 0; i < constinues.Count; ++i)
		{
			if(textMesh != null)
			{
				textMesh.text = string.Empty+constinues[i].num;
				textMesh.Commit ();
			}
		}
	}
}
