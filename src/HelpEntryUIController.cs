/*
 * Fills one help entry with a title and description and reports its estimated height. For the
 * terms-of-use and privacy-policy ids, it trims the inline link and shows a link mesh that GoTo
 * opens.
 */
using UnityEngine;

public class HelpEntryUIController : MonoBehaviour {

	[SerializeField]
	private tk2dTextMesh titleTextMesh;
	
	[SerializeField]
	private tk2dTextMesh descriptionTextMesh;
	
	[SerializeField]
	private tk2dTextMesh termsOfUseLinkTextMesh;
	
	[SerializeField]
	private tk2dTextMesh privacyPolicyLinkTextMesh;

	public float height;
	
	private string id;
	private string TERMS_OF_USE_ID = "11";
	private string PRIVACY_POLICY_ID = "12";
	
	public void setProperties(string id, string title, string description)
	{
		this.id = id;
		
		titleTextMesh.text = title;
		
		descriptionTextMesh.text = description;
		float titleHeight = titleTextMesh.GetEstimatedMeshBoundsForString(titleTextMesh.text).size.y;
		float descriptionHeight = descriptionTextMesh.GetEstimatedMeshBoundsForString(descriptionTextMesh.text).size.y;
		
		// Height is measured here, so any text ConfigureLink trims later is not reflected in it.
		height = titleHeight + descriptionHeight;
	}
	
	public void ConfigureLink()
	{
		int linkLocation = descriptionTextMesh.text.IndexOf("http");
		
		if(linkLocation > 1)
		{
			// Cuts the text before the character that precedes "http". For example, "Read at http"
			// finds it at 8 and keeps "Read at". A match at index 0 or 1, or no match, leaves the
			// text unchanged.
			string replaceDescription = descriptionTextMesh.text.Substring(0, linkLocation-1);
			descriptionTextMesh.text = replaceDescription;
		}
		
		if(id == TERMS_OF_USE_ID)
		{
			termsOfUseLinkTextMesh.gameObject.SetActive(true);
		}
		else if(id == PRIVACY_POLICY_ID)
		{
			privacyPolicyLinkTextMesh.gameObject.SetActive(true);
		}
	}
	
	public void GoTo()
	{
		// Only the two link ids open an address; any other id does nothing.
		if(id == TERMS_OF_USE_ID)
		{
			Application.OpenURL("http://app.ixdalor.com/terms");
		}
		else if(id == PRIVACY_POLICY_ID)
		{
			Application.OpenURL("http://app.ixdalor.com/privacy");
		}
	}
}
