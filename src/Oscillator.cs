/*
 * Moves the object each frame by a sine-driven step plus a constant drift while time is not
 * paused, with a random phase so that instances fall out of step.
 */
using UnityEngine;

public class Oscillator : MonoBehaviour 
{
	public float xVariation;
	public float yVariation;

	public float oscillateSpeed;
	public float xTranslateSpeed;
	public float yTranslateSpeed;
	private float variation;

	public float xMagnitude = 50f;
	public float yMagnitude = 50f;	
	
	void Start () 
	{
		SetRandom();
	}	

	void Update () 
	{
		if(Time.timeScale != 0)
		{
			LocalMove ();
		}
	}
	
	private void LocalMove () 
	{
		// Translate adds to the position, so the sine term acts as a per-frame displacement rather
		// than an offset from a fixed point.
		transform.Translate(
			new Vector3(
			xVariation * Mathf.Sin(oscillateSpeed * Time.time * Time.timeScale + variation)  * xMagnitude + xTranslateSpeed * Time.deltaTime,
			yVariation * Mathf.Sin(oscillateSpeed * Time.time * Time.timeScale + variation) *  yMagnitude + yTranslateSpeed * Time.deltaTime, 
			0));
	}
	
	private void SetRandom () 
	{
		variation = Random.Range (0, 2 * Mathf.PI);
	}
}
