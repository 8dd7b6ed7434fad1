using UnityEngine;

/// <summary>
/// Each time its object is enabled, scales it from one scale to another over a duration, starting
/// startDelay seconds later.
/// </summary>
public class TweenScaleFromTo : MonoBehaviour
{
	public Vector3 from = Vector3.zero;
	public Vector3 to = Vector3.one;
	public float duration = 0.3f;
	public float startDelay;

	private float elapsed;

	void OnEnable()
	{
		elapsed = 0f;
		transform.localScale = from;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = duration > 0f ? Mathf.Clamp01((elapsed - startDelay) / duration) : (elapsed >= startDelay ? 1f : 0f);
		transform.localScale = Vector3.Lerp(from, to, t);
	}
}
