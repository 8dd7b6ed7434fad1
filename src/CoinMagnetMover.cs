using UnityEngine;
using System;

/// <summary>
/// Moves a coin from where it is when its target is set toward that target, then reports the
/// target reached through a callback. State is reset on every enable so pooled coins can be reused.
/// </summary>
public class CoinMagnetMover : MonoBehaviour
{

    private float speed = 4.0F;
    [SerializeField]
    private Transform target;
    private float journeyLength = 0.8f;
    private float minDistance = 10f;

    private Vector3 startPos;
    private Vector3 originPos;

    private float startTime;
    private bool initialUpdate;
    private Action<GameObject> targetReachedCallback;

    private void OnEnable()
    {
        target = null;
        startTime = Time.time;
        initialUpdate = true;
    }

    // Update is called once per frame
    private void Update()
    {
        if (initialUpdate)
        {
            // Positions are captured on the first Update rather than in OnEnable, so whatever
            // position the object was given after being enabled is the one used.
            originPos = transform.localPosition;
            startPos = transform.position;

            initialUpdate = false;
        }

        if (target != null)
        {
            // Lerp fraction grows without a cap; with speed 4 and journeyLength 0.8 it reaches 1
            // after 0.2 seconds, and Vector3.Lerp clamps it there.
            float distCovered = (Time.time - startTime) * speed;
            float fracJourney = distCovered / journeyLength;

            transform.position = Vector3.Lerp(startPos, target.position, fracJourney);

            if (targetReachedCallback != null)
            {
                float distFromTarget = (target.position - transform.position).magnitude;

                // The callback fires on every frame while within minDistance, not just once, so it
                // must tolerate repeated calls.
                if (distFromTarget <= minDistance)
                {
                    targetReachedCallback(this.gameObject);
                }
            }
        }

    }

    public void SetSpeed (float speed)
    {
        this.speed = speed;
    }

    public void SetTarget (Transform newTarget)
    {
        // The journey starts from where the coin is when a new target is set; a magnet sets the
        // same target again every frame.
        if (newTarget != target)
        {
            startTime = Time.time;
            startPos = transform.position;
        }
        target = newTarget;
    }

    private void OnDisable()
    {
        target = null;
        // Restores the local position captured on the first Update so the coin is back in its slot
        // when reused.
        transform.localPosition = originPos;
        this.enabled = false;
    }

    public void SetTargetReachedCallback (Action<GameObject> cb)
    {
        targetReachedCallback = cb;
    }

}
