/*
 * During Awake, writes each shop entry's num into the text mesh in turn, so only the last entry's
 * value stays shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopDataPriceDisplay : MonoBehaviour 
{
	[SerializeField] private tk2dTextMesh textMesh;
	
	private void Awake()
	{
		List<ShopDataModel> shops = new List<ShopDataModel>();
		DMAccessManager.instance.GetAll<ShopDataModel>(out shops);
		for(int i = 0; i < shops.Count; ++i)
		{
			if(textMesh != null)
			{
				textMesh.text = string.Empty+shops[i].num;
				textMesh.Commit ();
			}
		}
	}
}
