// Stand-in for 2D Toolkit (tk2d): tk2dTextMesh keeps its text, color and scale; there is no mesh to build.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	// Estimated glyph size in text units at scale 1; there is no font data.
	private const float CharWidth = 16f;
	private const float LineHeight = 32f;

	[SerializeField]
	private string _text = "";
	[SerializeField]
	private Color _color = Color.white;
	[SerializeField]
	private Vector3 _scale = Vector3.one;

	public string text
	{
		get { return _text; }
		set { _text = value; }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	// The real one rebuilds the mesh; the values set above are already current.
	public void Commit()
	{
	}

	// Size from line count and longest line; the box hangs down and right from the origin.
	public Bounds GetEstimatedMeshBoundsForString(string str)
	{
		int columns = 0;
		int lines = 0;
		if (!string.IsNullOrEmpty(str))
		{
			string[] parts = str.Split('\n');
			lines = parts.Length;
			for (int i = 0; i < parts.Length; i++)
			{
				columns = Mathf.Max(columns, parts[i].Length);
			}
		}
		Vector3 size = new Vector3(columns * CharWidth * _scale.x, lines * LineHeight * _scale.y, 0f);
		return new Bounds(new Vector3(size.x * 0.5f, -size.y * 0.5f, 0f), size);
	}
}
