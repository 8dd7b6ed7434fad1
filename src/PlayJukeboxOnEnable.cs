using UnityEngine;

/// <summary>
/// An empty name plays nothing.
/// </summary>
public class PlayJukeBoxOnEnable : MonoBehaviour
{
	[SerializeField]
	string sfxName = string.Empty;

    void OnEnable()
    {        
        if (sfxName != string.Empty)
        {
            Jukebox.PlaySFX(sfxName);
        }
    }
}
