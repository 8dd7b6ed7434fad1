/*
 * Deactivates any object whose 2D collider enters this trigger.
 */
using UnityEngine;

public class LeftObjectDetector : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        other.gameObject.SetActive(false);
    }
}
