/*
 * Plays the assigned press clip as a sound effect through the shared AudioManager whenever OnClick
 * is received.
 */
using UnityEngine;

public class PlayButtonSound : MonoBehaviour
{
    public AudioClip pressSound;

    private void OnClick()
    {
        Singleton<AudioManager>.instance.PlaySfx(pressSound);
    }
}
