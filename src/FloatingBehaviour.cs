/*
 * Makes an object bob up and down with HOTween. StartFloat first moves it down by distance over
 * half the duration. When that finishes, doFloat plays an endless yoyo between the start position
 * plus and minus distance. Start sets defaults of 3 seconds and 80 units, which overwrite any
 * SetParams call made before Start. OnDestroy stops the looping sequence.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class FloatingBehaviour : MonoBehaviour {
    private float duration;
    private float distance;
    private Sequence floating;

    public void SetParams(float time, float dist){
        duration = time;
        distance = dist;
    }

    public void Start(){
        duration = 3f;
        distance = 80f;
    }

    public void StartFloat(){
        // Positions are taken when StartFloat is called, so the float centers on wherever the
        // object is at that moment.
        Vector3 origPos = gameObject.transform.localPosition;
        Vector3 upPos = new Vector3(origPos.x,origPos.y + distance,origPos.z);
        Vector3 downPos = new Vector3(origPos.x,origPos.y - distance,origPos.z);

        Sequence openingSeq = new Sequence(new SequenceParms().OnComplete(doFloat));
        openingSeq.Append(HOTween.To(gameObject.transform, duration/2, new TweenParms().Prop("localPosition", downPos).Ease(EaseType.Linear)));

        // Loops(−1) repeats forever, and Yoyo plays each loop backwards after forwards.
        floating = new Sequence(new SequenceParms().Loops(-1,LoopType.Yoyo));
        floating.Append(HOTween.To(gameObject.transform, duration, new TweenParms().Prop("localPosition", upPos).Ease(EaseType.Linear)));
        floating.Append(HOTween.To(gameObject.transform, duration, new TweenParms().Prop("localPosition", downPos).Ease(EaseType.Linear)));

        openingSeq.Play();
    }

    public void doFloat(){
        floating.Play();
    }

    void OnDestroy(){
        if (floating != null) {
            floating.Kill();
        }
    }
}
