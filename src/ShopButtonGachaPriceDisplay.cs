/*
 * Shows the configured gacha id's price on each enable; nothing is written when the id is empty.
 */
using UnityEngine;

public class ShopButtonGachaPriceDisplay : MonoBehaviour 
{
	[SerializeField] private tk2dTextMesh textMesh;
	[SerializeField] private string gachaId;
	
	private void OnEnable()
	{
		if(textMesh != null && !string.IsNullOrEmpty(gachaId))
		{
			textMesh.text = string.Empty+ShopManager.GetGachaPrice(gachaId);
			textMesh.Commit ();
		}
	}
}
