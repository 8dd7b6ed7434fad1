using UnityEngine;

/// <summary>
/// While enabled, shows the overlay that darkens the scene behind a menu.
/// </summary>
public class DarkenAndBlur : MonoBehaviour
{
	[SerializeField]
	private GameObject overlay;

	void OnEnable()
	{
		if (overlay)
			overlay.SetActive(true);
	}

	void OnDisable()
	{
		if (overlay)
			overlay.SetActive(false);
	}
}
