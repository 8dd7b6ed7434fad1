/*
 * Makes the boss drift on a sine wave each frame with a random phase, and pauses while the time
 * scale is 0.
 */
using UnityEngine;

public class BossFloatPhysics : BossBasePhysics {
	
	private float xTranslateSpeed;
	private float yTranslateSpeed;
	private float variation;
	
	private float xMagnitude = 0.25f;
	
	[SerializeField]
	private float yMagnitude = 0.50f;
	
	private float xVariation = 0.25f;
	[SerializeField]
	private float yVariation = 0.50f;
	
	[SerializeField]
	private float oscillateSpeed = 2.0f;
	
	private void Awake() {
		SetRandom();
	}
	
	private void Update() {
		if(Time.timeScale != 0.0f)
			LocalMove();
	}
	
	private void LocalMove() {
		// Each frame moves by the sine times variation times magnitude, plus speed times frame
		// time; with the y defaults, 0.5 × 0.5 gives up to 0.25 units per frame.
		float sinusoid = Mathf.Sin(oscillateSpeed * Time.time * Time.timeScale + variation);
		transform.Translate(xVariation * sinusoid * xMagnitude + xTranslateSpeed * Time.deltaTime, yVariation * sinusoid * yMagnitude + yTranslateSpeed * Time.deltaTime, 0.0f);
	}
	
	private void SetRandom() {
		// A random phase keeps several floating bosses from moving in step.
		variation = UnityEngine.Random.Range(0.0f, Mathf.PI*2.0f);
	}
}
