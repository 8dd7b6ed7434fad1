/*
 * Moves the object left in a loop between two marker transforms. Start sends it from its current x
 * to the left end over a time proportional to that distance, then doScroll repeatedly places it at
 * the right end and tweens it left over the full duration. Each sequence's OnComplete calls
 * doScroll again, which keeps the loop going.
 */
using UnityEngine;
using Holoville.HOTween;

public class HomeCloudScroll : MonoBehaviour
{
    public float duration;
    public Transform rightSide;
    public Transform leftSide;

    private Sequence moveToStart;
    private Sequence scrolling;

    public HomeCloudScroll()
    {

    }

    public void Awake()
    {

    }

    public void Start()
    {
        Vector3       pos = this.gameObject.transform.position;
        // The 0.1 offsets put both ends just beyond the markers, and y and z keep their current
        // values.
        Vector3  rightPos = new Vector3(rightSide.position.x + 0.1f, pos.y, pos.z);
        Vector3   leftPos = new Vector3(leftSide.position.x  - 0.1f, pos.y, pos.z);
        
        float xDiff = rightPos.x - leftPos.x;
        // With markers at -5 and 5 and the object at x 0, the span is 10.2 and the ratio is 0.5,
        // so the first move takes half of duration. The speed then matches the full pass.
        float xRatio = (pos.x - leftPos.x)/xDiff;
                
        float firstMoveDuration = xRatio * duration;
        
        moveToStart =  new Sequence(new SequenceParms()
                         .OnComplete(doScroll));
        moveToStart.Append(HOTween.To(this.gameObject.transform, firstMoveDuration, new TweenParms()
                                                   .Prop("position", leftPos)
                                                   .Ease(EaseType.Linear)));
        moveToStart.Play();
    }

    public void doScroll()
    {
        Vector3       pos = this.gameObject.transform.position;
        Vector3  rightPos = new Vector3(rightSide.position.x + 0.1f, pos.y, pos.z);
        Vector3   leftPos = new Vector3(leftSide.position.x  - 0.1f, pos.y, pos.z);
        
        // The previous sequence is killed before it is replaced.
        if(scrolling != null)
        {
            scrolling.Kill();
        }
        
        scrolling =  new Sequence(new SequenceParms()
                         .OnComplete(doScroll));
        scrolling.Append(HOTween.To(this.gameObject.transform, duration, new TweenParms()
                                        .Prop("position", leftPos)
                                        .Ease(EaseType.Linear)));
        // Jumps to the right end before Play, so every pass covers the full span.
        this.gameObject.transform.position = rightPos;
        scrolling.Play();
    }

    /// <summary>
    /// Kills both sequences so that neither one keeps tweening this transform after the object is
    /// gone.
    /// </summary>
    void OnDestroy()
    {
        if(moveToStart != null)
        {
            moveToStart.Kill();
        }
        if(scrolling != null)
        {
            scrolling.Kill();
        }
    }
}
