/*
 * A base for stat labels: UpdateText re-enables the renderer and writes prefix, value and suffix,
 * so "x" and "3" give "x3".
 */
using UnityEngine;
public class StatTextBase : MonoBehaviour
{
	public string statName;
	public string displayPrefix = string.Empty;
	public string displaySuffix = string.Empty;
	public tk2dTextMesh textMesh;


	protected void UpdateText(string newText)
	{
		if(textMesh != null)
		{
			textMesh.renderer.enabled = true;	
			textMesh.text = displayPrefix + newText + displaySuffix;
			textMesh.Commit();
		}
	}

	


}
