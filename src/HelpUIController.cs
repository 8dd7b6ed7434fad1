/*
 * Builds a scrollable help page from the help table read through DMAccessManager. Start first
 * copies the table rows into helpDataEntries in reverse order, then PopulateHelpPage creates one
 * prefab per entry under the container, stacks them downward and sizes the scroll area to the
 * stacked height. The order of the two calls matters, because PopulateHelpPage reads the array
 * that GetHelpEntries fills.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpUIController : MonoBehaviour {
	
	[SerializeField]
	private tk2dUIScrollableArea scrollableArea;
	
	[SerializeField]
	private GameObject container;
	
	[SerializeField]
	private GameObject HelpEntryPrefab;
	
	/// <summary>
	/// Holds the fields the page shows from one help row; the row's name becomes the title.
	/// </summary>
	private struct HelpDataEntry
	{
		public string id;
		public string title;
		public string description;
	};
	private HelpDataEntry[] helpDataEntries;
	
	void Start () {
		GetHelpEntries();
		PopulateHelpPage();
	}
	
	private void GetHelpEntries(){
		List<HelpDataModel> helpTable;
		AccessBase.Error getError = Singleton<DMAccessManager>.instance.GetAll<HelpDataModel>(out helpTable);
		// On a read error the page is left without entries.
		if(getError != null)
		{
			Log.Error ("HelpUIController.GetHelpEntries >>> " + getError.description);
			helpDataEntries = new HelpDataEntry[0];
			return;
		}
		
		if(helpTable != null)
		{
			helpDataEntries = new HelpDataEntry[helpTable.Count];
			
			// Reverse order
			int count = helpTable.Count - 1;
			for (int i = 0; i < helpTable.Count; i++) {
				helpDataEntries[count].id = helpTable[i].id;
				helpDataEntries[count].title = helpTable[i].name;
				helpDataEntries[count].description = helpTable[i].description;
				count--;
			}
		}
	}
	
	private void PopulateHelpPage(){
		float INITIAL_OFFSET = 190f;
		float EXTRA_OFFSET = 50f;
		
		float itemOffsetPosition = INITIAL_OFFSET;
		//setting up all the visual content for the scrollable help page
		
		for (int i = 0; i < helpDataEntries.Length; i++) {
			GameObject helpEntry = Instantiate (HelpEntryPrefab) as GameObject;
			HelpEntryUIController helpEntryController = helpEntry.GetComponent<HelpEntryUIController>();
			
			helpEntryController.setProperties(helpDataEntries[i].id, helpDataEntries[i].title, helpDataEntries[i].description);
			
			helpEntry.transform.parent = container.transform;
			helpEntry.transform.localPosition = new Vector3(0.0f, itemOffsetPosition, -0.5f);
			helpEntry.transform.localScale = new Vector3(1f, 1f, 1f);
			
			// Each entry pushes the next one down by its own height plus 50; two entries of height
			// 100 sit at y 190 and 40, leaving the offset at -110.
			itemOffsetPosition -= helpEntryController.height + EXTRA_OFFSET;
			
			// Link to help and feedback
			if(helpDataEntries[i].id == "11" || helpDataEntries[i].id == "12")
				helpEntryController.ConfigureLink();
		}
		
		// This is the full stacked span: in the two-entry example it is 190 - (-110) = 300, so
		// ContentLength becomes 200.
		float actualHeight = INITIAL_OFFSET - itemOffsetPosition;
		
		scrollableArea.ContentLength = actualHeight - 100f;
	}
}
