using UnityEngine;

/// <summary>
/// Hides the assigned object at start and shows it once the player collides with this one.
/// </summary>
public class ActivatorComponent : MonoBehaviour 
{
	[SerializeField]
	private GameObject activatee;
	
	// Use this for initialization  
	void Start () 
	{
		if (activatee)
		{
			activatee.SetActive (false);
		}
	} 
	
	// Update is called once per frame
	void Update ()
	{
	}

	void OnCollisionEnter(Collision collision)
	{
		// Only a collider tagged "Player" triggers it, and nothing hides the object again
		// afterwards.
		if (collision.transform.tag == "Player" && activatee)
		{
			activatee.SetActive (true);
		}
	}

}
