/*
 * Pulses an object's scale in an endless HOTween yoyo loop. SetParams must run before Init,
 * because Init builds the sequence from the duration and delay that SetParams stores.
 */
using UnityEngine;

using Holoville.HOTween;

public class SparkleBehaviour : MonoBehaviour {
	
    public float delayPercent;
    private float _delay;
    private float _duration;
    private Sequence _sequence;	
	
	public void SetParams (float starAnimationDuration, float starPauseMinimum, float starPauseMaximum) {
		_duration = starAnimationDuration;
		// Picks a pause between the minimum and maximum: for example, min 1, max 3 and
		// delayPercent 0.25 give 1 + 0.25 × 2 = 1.5 seconds.
		_delay = starPauseMinimum + (delayPercent * (starPauseMaximum - starPauseMinimum));		
	}

	public void Init() {
		
		Vector3 scale = new Vector3(0.001f, 0.001f, 0.001f);
		_sequence = new Sequence(new SequenceParms().Loops(-1, LoopType.Yoyo));
		
		_sequence.Append(HOTween.To(gameObject.transform, _duration, new TweenParms().Prop("localScale", scale).Ease(EaseType.Linear)));
		// Tweening to the same tiny scale changes nothing visible, so this step acts as a pause
		// lasting _delay.
		_sequence.Append(HOTween.To(gameObject.transform, _delay, new TweenParms().Prop("localScale", scale).Ease(EaseType.Linear)));
		// localScale is read here, before it is shrunk below, so this step grows the object back
		// to its original size.
		_sequence.Append(HOTween.To(gameObject.transform, _duration, new TweenParms().Prop("localScale", transform.localScale).Ease(EaseType.Linear)));
		
		transform.localScale = scale;
		
		_sequence.Play();
	}

	void OnDestroy() {
		_sequence.Kill();
	}	
}
