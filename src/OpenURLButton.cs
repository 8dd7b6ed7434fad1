/*
 * Opens the configured urlName through Application.OpenURL when OnActivateURL is called.
 */
using UnityEngine;

public class OpenURLButton : MonoBehaviour 
{
	[SerializeField] private string urlName = string.Empty;
	
	private void OnActivateURL()
	{
		Application.OpenURL(urlName);
	}
	
	
}
