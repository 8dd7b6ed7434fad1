/*
 * Starts the assigned music clip through the shared AudioManager when the object starts.
 */
using UnityEngine;

public class PlayMusic : MonoBehaviour
{
    public AudioClip music;

    private void Start()
    {
        Singleton<AudioManager>.instance.PlayMusic(music);
    }
}
