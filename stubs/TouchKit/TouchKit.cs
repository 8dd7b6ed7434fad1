// Stand-in for TouchKit (global namespace): keeps the gesture recognizers and feeds them UnityEngine.Input touches each frame from a hidden runner.
using System.Collections.Generic;
using UnityEngine;

public static class TouchKit
{
	internal static List<TKAbstractGestureRecognizer> recognizers = new List<TKAbstractGestureRecognizer>();
	private static TouchKitRunner runner;

	public static void addGestureRecognizer(TKAbstractGestureRecognizer recognizer)
	{
		if (runner == null)
		{
			recognizers.Clear();
			GameObject go = new GameObject("TouchKit");
			Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<TouchKitRunner>();
		}
		if (!recognizers.Contains(recognizer))
		{
			recognizers.Add(recognizer);
		}
	}

	public static void removeAllGestureRecognizers()
	{
		recognizers.Clear();
	}
}

internal class TouchKitRunner : MonoBehaviour
{
	void Update()
	{
		List<Vector2> live = new List<Vector2>();
		List<Touch> all = new List<Touch>();
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch t = Input.GetTouch(i);
			all.Add(t);
			if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
			{
				live.Add(t.position);
			}
		}
		foreach (TKAbstractGestureRecognizer r in TouchKit.recognizers.ToArray())
		{
			r.Process(all, live);
		}
	}
}

/// <summary>Base of the recognizers: gets, each frame, all touches and the positions of those still down.</summary>
public abstract class TKAbstractGestureRecognizer
{
	internal abstract void Process(List<Touch> touches, List<Vector2> down);

	internal static Vector2 Centre(List<Vector2> points)
	{
		Vector2 sum = Vector2.zero;
		foreach (Vector2 p in points)
		{
			sum += p;
		}
		return sum / points.Count;
	}
}

/// <summary>Fires every frame the touches (between the minimum and maximum count) move; deltaTranslation is this frame's move of their centre.</summary>
public class TKPanRecognizer : TKAbstractGestureRecognizer
{
	public int minimumNumberOfTouches = 1;
	public int maximumNumberOfTouches = 2;
	public Vector2 deltaTranslation;
	public event System.Action<TKPanRecognizer> gestureRecognizedEvent;
	private int lastCount;
	private Vector2 lastCentre;

	internal override void Process(List<Touch> touches, List<Vector2> down)
	{
		int n = down.Count;
		if (n < minimumNumberOfTouches || n > maximumNumberOfTouches || n == 0)
		{
			lastCount = 0;
			return;
		}
		Vector2 centre = Centre(down);
		if (n == lastCount && centre != lastCentre)
		{
			deltaTranslation = centre - lastCentre;
			if (gestureRecognizedEvent != null)
			{
				gestureRecognizedEvent(this);
			}
		}
		lastCount = n;
		lastCentre = centre;
	}
}

/// <summary>Two touches: fires when their distance changes; deltaScale is the change this frame divided by the starting distance.</summary>
public class TKPinchRecognizer : TKAbstractGestureRecognizer
{
	public float deltaScale;
	public event System.Action<TKPinchRecognizer> gestureRecognizedEvent;
	private bool tracking;
	private float startDistance;
	private float lastDistance;

	internal override void Process(List<Touch> touches, List<Vector2> down)
	{
		if (down.Count != 2)
		{
			tracking = false;
			return;
		}
		float distance = Vector2.Distance(down[0], down[1]);
		if (!tracking || startDistance <= 0f)
		{
			tracking = true;
			startDistance = distance;
		}
		else if (distance != lastDistance)
		{
			deltaScale = (distance - lastDistance) / startDistance;
			if (gestureRecognizedEvent != null)
			{
				gestureRecognizedEvent(this);
			}
		}
		lastDistance = distance;
	}
}

/// <summary>One touch that begins and ends within half a second and moves at most 20 pixels.</summary>
public class TKTapRecognizer : TKAbstractGestureRecognizer
{
	private const float MaxDuration = 0.5f;
	private const float MaxMove = 20f;
	public event System.Action<TKTapRecognizer> gestureRecognizedEvent;
	private bool tracking;
	private float startTime;
	private Vector2 startPosition;

	internal override void Process(List<Touch> touches, List<Vector2> down)
	{
		if (touches.Count != 1)
		{
			tracking = false;
			return;
		}
		Touch t = touches[0];
		if (t.phase == TouchPhase.Began)
		{
			tracking = true;
			startTime = Time.time;
			startPosition = t.position;
		}
		else if (tracking && Vector2.Distance(t.position, startPosition) > MaxMove)
		{
			tracking = false;
		}
		else if (tracking && (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled))
		{
			tracking = false;
			if (t.phase == TouchPhase.Ended && Time.time - startTime <= MaxDuration && gestureRecognizedEvent != null)
			{
				gestureRecognizedEvent(this);
			}
		}
	}
}
