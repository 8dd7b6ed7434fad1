/*
 * Moves the object from where it was enabled toward one of two points, chosen at random and given
 * as viewport fractions, with time-based interpolation. When it passes just short of the low
 * point's x and an Oscillator is attached, it enables the Oscillator and disables itself. If there
 * is no Oscillator, disabling clears the destination and restores the original local position.
 */
using UnityEngine;

public class MoveToPosition : MonoBehaviour
{
    public float speed = 1.0f;
    public float journeyLength = 2f;
    public Vector3 lowPosScreenPercentage;
    public Vector3 highPosScreenPercentage;

    private Vector3 destination;
    private Vector3 startPos;
    private Vector3 originPos;
    private float startTime;
    private float xThreshold;

    void Start()
    {
        // Overwrites the viewport fractions with world points, so after Start these fields hold
        // world coordinates.
        lowPosScreenPercentage = Camera.main.ViewportToWorldPoint(lowPosScreenPercentage);
        highPosScreenPercentage = Camera.main.ViewportToWorldPoint(highPosScreenPercentage);
        SetThreshold();
        startPos = transform.position;
        originPos = transform.localPosition;
        startTime = Time.time;
    }

    void OnEnable()
    {
        // Each enable starts the journey again from here; Start does the same on the first one.
        startPos = transform.position;
        startTime = Time.time;
    }

    void Update()
    {
        float distanceCovered = (Time.time - startTime) * speed;
        // Lerp clamps this to 0..1, so motion stops at the destination; with speed 1 and
        // journeyLength 2, the object is halfway after one second.
        float fracJourney = distanceCovered / journeyLength;

        // A zero destination means none is set yet, so a random end point is picked here.
        if(destination == Vector3.zero)
        {
            SetDestination();
        }

        transform.position = Vector3.Lerp(startPos, destination, fracJourney);

        CheckThreshold();
    }

    void SetThreshold()
    {
        // For a low point at x = 10 this gives 9.9, so the hand-off fires just before arrival.
        xThreshold = lowPosScreenPercentage.x * 0.99f;
    }

    public void SetDestination()
    {
        // The integer overload excludes the upper bound, so this yields only 0 or 1.
        int pos = Random.Range(0, 2);

        if (pos == 0)
        {
            destination = lowPosScreenPercentage;
        }
        else if (pos == 1)
        {
            destination = highPosScreenPercentage;
        }
    }

    public void SetDestination(Vector3 point)
    {
        destination = point;
    }

    void CheckThreshold()
    {
        if (transform.position.x > xThreshold && GetComponent<Oscillator>())
        {
            GetComponent<Oscillator>().enabled = true;
            this.enabled = false;
        }
    }

    void OnDisable()
    {
        if (!GetComponent<Oscillator>())
        {
            destination = Vector3.zero;
            transform.localPosition = originPos;
        }
    }
}
