// Stand-in for GoKit (global namespace): a path through points, straight or Catmull-Rom, sampled by a 0..1 position.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public class GoSpline
{
	private List<Vector3> nodes;
	private bool straight;
	private float[] lengths;
	private float total;

	/// <summary>
	/// Reads the path from streamingAssetsPath/name (".asset" added when no extension): a text file, one
	/// point a line as "x y z" (spaces or commas). A missing file gives an empty path (points at zero).
	/// </summary>
	public GoSpline(string pathAssetName, bool useStraightLines = false)
	{
		nodes = new List<Vector3>();
		straight = useStraightLines;
		string file = Path.Combine(Application.streamingAssetsPath ?? "", Path.HasExtension(pathAssetName) ? pathAssetName : pathAssetName + ".asset");
		if (!File.Exists(file))
		{
			Debug.LogWarning("GoSpline: no path file " + file);
			return;
		}
		foreach (string line in File.ReadAllLines(file))
		{
			string[] p = line.Split(new char[] { ' ', ',', '\t', ';' }, System.StringSplitOptions.RemoveEmptyEntries);
			float x, y, z;
			if (p.Length >= 3 && Parse(p[0], out x) && Parse(p[1], out y) && Parse(p[2], out z))
			{
				nodes.Add(new Vector3(x, y, z));
			}
		}
	}

	private static bool Parse(string s, out float v)
	{
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v);
	}

	/// <summary>Measures each segment so positions along the path go by distance.</summary>
	public void buildPath()
	{
		int segments = nodes.Count > 1 ? nodes.Count - 1 : 0;
		lengths = new float[segments];
		total = 0f;
		for (int i = 0; i < segments; i++)
		{
			Vector3 prev = nodes[i];
			for (int k = 1; k <= 10; k++)
			{
				Vector3 p = PointOnSegment(i, k / 10f);
				lengths[i] += Vector3.Distance(prev, p);
				prev = p;
			}
			total += lengths[i];
		}
	}

	/// <summary>t from 0 (first point) to 1 (last point), by distance along the path.</summary>
	public Vector3 getPointOnPath(float t)
	{
		if (nodes.Count == 0)
		{
			return Vector3.zero;
		}
		if (lengths == null)
		{
			buildPath();
		}
		if (nodes.Count == 1 || total <= 0f)
		{
			return nodes[0];
		}
		t = Mathf.Clamp01(t);
		float d = t * total;
		for (int i = 0; i < lengths.Length; i++)
		{
			if (d <= lengths[i] || i == lengths.Length - 1)
			{
				return PointOnSegment(i, lengths[i] > 0f ? Mathf.Clamp01(d / lengths[i]) : 1f);
			}
			d -= lengths[i];
		}
		return nodes[nodes.Count - 1];
	}

	private Vector3 PointOnSegment(int i, float u)
	{
		Vector3 p1 = nodes[i];
		Vector3 p2 = nodes[i + 1];
		if (straight)
		{
			return p1 + (p2 - p1) * u;
		}
		Vector3 p0 = i > 0 ? nodes[i - 1] : p1;
		Vector3 p3 = i + 2 < nodes.Count ? nodes[i + 2] : p2;
		float u2 = u * u;
		float u3 = u2 * u;
		return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
	}
}
