using UnityEngine;

/// <summary>
/// Shows the first Complete of its star objects, the others hidden.
/// </summary>
public class StarsController : MonoBehaviour
{
	[SerializeField]
	private GameObject[] starObjects = new GameObject[0];
	private int complete;

	public int Complete
	{
		get { return complete; }
		set
		{
			complete = value;
			for (int i = 0; i < starObjects.Length; i++)
			{
				starObjects[i].SetActive(i < complete);
			}
		}
	}
}
