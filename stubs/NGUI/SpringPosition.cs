// Stand-in for NGUI (SpringPosition): eases its object's local position to a target over frame time, then disables itself.
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public bool ignoreTimeScale = false;

	float mLastRealTime = -1f;

	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null)
		{
			sp = go.AddComponent<SpringPosition>();
		}
		sp.target = pos;
		sp.strength = strength;
		sp.mLastRealTime = -1f;
		if (!sp.enabled)
		{
			sp.enabled = true;
		}
		return sp;
	}

	void Update()
	{
		float delta = Time.deltaTime;
		if (ignoreTimeScale)
		{
			float now = Time.realtimeSinceStartup;
			delta = mLastRealTime < 0f ? 0f : now - mLastRealTime;
			mLastRealTime = now;
		}
		Transform t = transform;
		// Exponential approach: the remaining gap shrinks by exp(-strength) each second.
		Vector3 pos = Vector3.Lerp(t.localPosition, target, 1f - (float)System.Math.Exp(-strength * delta));
		if ((pos - target).sqrMagnitude < 0.0001f)
		{
			pos = target;
			enabled = false;
			mLastRealTime = -1f;
		}
		t.localPosition = pos;
	}
}
