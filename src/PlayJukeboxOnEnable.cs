/*
 * Plays the configured sound each time the object is enabled. An empty name plays nothing.
 */
using UnityEngine;

public class PlayJukeboxOnEnable : MonoBehaviour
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
