// Stand-in for the Unity engine (UnityEngine): cameras, renderers, materials, textures, meshes, text meshes.
// Nothing is drawn: the objects keep the values set on them; cameras do plain projection math.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Cameras map points between screen, viewport and world from the transform's pose and a
	/// field-of-view or orthographic half-height; materials keep property values in dictionaries
	/// with defaults for unset names; renderers copy their materials on the first read of material
	/// or materials.
	/// </summary>
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		float fixedAspect;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineLoop.SceneObjects())
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled && go.activeInHierarchy && go.CompareTag("MainCamera"))
					{
						return c;
					}
				}
				return null;
			}
		}

		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
		}

		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }

		public float aspect
		{
			get { return fixedAspect > 0f ? fixedAspect : (pixelRect.height > 0f ? pixelRect.width / pixelRect.height : 1f); }
			set { fixedAspect = value; }
		}

		public void ResetAspect()
		{
			fixedAspect = 0f;
		}

		// half the height of the view at the given distance from the camera
		float HalfHeight(float distance)
		{
			return orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Rect r = pixelRect;
			float h = HalfHeight(p.z);
			Vector3 local = new Vector3(((p.x - r.x) / r.width * 2f - 1f) * h * aspect, ((p.y - r.y) / r.height * 2f - 1f) * h, p.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Rect r = pixelRect;
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(local.z);
			if (h == 0f)
			{
				return new Vector3(r.x + r.width * 0.5f, r.y + r.height * 0.5f, local.z);
			}
			return new Vector3(r.x + (local.x / (h * aspect) + 1f) * 0.5f * r.width, r.y + (local.y / h + 1f) * 0.5f * r.height, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			Rect r = pixelRect;
			return ScreenToWorldPoint(new Vector3(r.x + p.x * r.width, r.y + p.y * r.height, p.z));
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Rect r = pixelRect;
			Vector3 s = WorldToScreenPoint(p);
			return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 p)
		{
			Rect r = pixelRect;
			return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z);
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
			if (orthographic)
			{
				return new Ray(near, transform.forward);
			}
			return new Ray(near, near - transform.position);
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Unity returns null when no shader has that name, but this stub always returns a new
		/// Shader carrying the given name, so a lookup never fails.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s = new Shader();
			s.name = name;
			return s;
		}
	}

	public class Texture : Object
	{
		internal int w;
		internal int h;

		public virtual int width { get { return w; } set { w = value; } }
		public virtual int height { get { return h; } set { h = value; } }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			w = width;
			h = height;
		}

		// reads the size from a PNG or JPEG header; the pixels are not decoded
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24)
			{
				return false;
			}
			if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				w = BigEndian(data, 16);
				h = BigEndian(data, 20);
				return true;
			}
			for (int i = 2; data[0] == 0xFF && data[1] == 0xD8 && i + 9 < data.Length; )
			{
				if (data[i] != 0xFF)
				{
					return false;
				}
				int marker = data[i + 1];
				int length = (data[i + 2] << 8) | data[i + 3];
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
				{
					h = (data[i + 5] << 8) | data[i + 6];
					w = (data[i + 7] << 8) | data[i + 8];
						return true;
				}
				i += 2 + length;
			}
			return false;
		}

		static int BigEndian(byte[] d, int i)
		{
			return (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3];
		}

		/// <summary>
		/// Empty here, unlike Unity, where Apply uploads pixel changes to the graphics card; this
		/// stub keeps no pixels.
		/// </summary>
		public void Apply()
		{
		}
	}

	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

		public Shader shader;
		public int renderQueue = -1;

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader == null ? "" : shader.name;
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
			textures = new Dictionary<string, Texture>(source.textures);
			offsets = new Dictionary<string, Vector2>(source.offsets);
			scales = new Dictionary<string, Vector2>(source.scales);
		}

		Material()
		{
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}

		public Vector2 mainTextureScale
		{
			get { return GetTextureScale("_MainTex"); }
			set { SetTextureScale("_MainTex", value); }
		}

		// a property "exists" once something was set on it, and _Color / _MainTex always do
		public bool HasProperty(string propertyName)
		{
			return propertyName == "_Color" || propertyName == "_MainTex" || colors.ContainsKey(propertyName) || floats.ContainsKey(propertyName) || textures.ContainsKey(propertyName);
		}

		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float f; return floats.TryGetValue(propertyName, out f) ? f : 0f; }
		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
		public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
		public Vector2 GetTextureScale(string propertyName) { Vector2 v; return scales.TryGetValue(propertyName, out v) ? v : Vector2.one; }
	}

	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];

		public Bounds bounds;
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];

		public Vector3[] vertices
		{
			// Unity's vertices getter returns a fresh copy on each read, but this one gives the
			// stored array, so writing into it changes the mesh without updating bounds.
			get { return verts; }
			set { verts = value; RecalculateBounds(); }
		}

		public void RecalculateBounds()
		{
			if (verts.Length == 0)
			{
				bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Bounds b = new Bounds(verts[0], Vector3.zero);
			foreach (Vector3 v in verts)
			{
				b.Encapsulate(v);
			}
			bounds = b;
		}

		public void Clear()
		{
			verts = new Vector3[0];
			triangles = new int[0];
			uv = new Vector2[0];
			colors = new Color[0];
			bounds = new Bounds(Vector3.zero, Vector3.zero);
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		public Mesh mesh
		{
			// Unity's mesh getter gives this filter its own copy of a shared mesh; this stub makes
			// a new empty Mesh only when none is set and otherwise returns the shared one itself.
			get
			{
				if (sharedMesh == null)
				{
					sharedMesh = new Mesh();
				}
				return sharedMesh;
			}
			set { sharedMesh = value; }
		}
	}

	public class Renderer : Component
	{
		Material[] mats = new Material[0];
		bool materialsOwned;

		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public bool castShadows;
		public bool receiveShadows;

		/// <summary>
		/// Unity reports isVisible only when some camera renders the object; here it is true
		/// whenever the renderer is enabled and its GameObject is active.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

		// world bounds of the MeshFilter's mesh (zero size at the position without one), as Unity gives them
		public Bounds bounds
		{
			get
			{
				MeshFilter f = GetComponent<MeshFilter>();
				Bounds local = f != null && f.sharedMesh != null ? f.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
				return WorldBounds(transform, local);
			}
		}

		internal static Bounds WorldBounds(Transform t, Bounds local)
		{
			Vector3 min = local.min;
			Vector3 max = local.max;
			Bounds b = new Bounds(t.TransformPoint(min), Vector3.zero);
			for (int i = 1; i < 8; i++)
			{
				b.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
			}
			return b;
		}

		public Material sharedMaterial
		{
			get { return mats.Length > 0 ? mats[0] : null; }
			set { mats = value == null ? new Material[0] : new Material[] { value }; materialsOwned = false; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])mats.Clone(); }
			set { mats = value == null ? new Material[0] : (Material[])value.Clone(); materialsOwned = false; }
		}

		// like Unity, reading material(s) gives this renderer its own copies first
		public Material material
		{
			get
			{
				Own();
				return mats.Length > 0 ? mats[0] : null;
			}
			set
			{
				sharedMaterial = value;
				materialsOwned = true;
			}
		}

		public Material[] materials
		{
			get
			{
				Own();
				return (Material[])mats.Clone();
			}
			set
			{
				sharedMaterials = value;
				materialsOwned = true;
			}
		}

		void Own()
		{
			if (materialsOwned)
			{
				return;
			}
			for (int i = 0; i < mats.Length; i++)
			{
				if (mats[i] != null)
				{
					Material copy = new Material(mats[i]);
					copy.name = mats[i].name + " (Instance)";
					mats[i] = copy;
				}
			}
			materialsOwned = true;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public float characterSize = 1f;
		public int fontSize;
		public float lineSpacing = 1f;
		public float offsetZ;
		public float tabSize = 4f;
		public bool richText = true;
		public TextAnchor anchor;
		public TextAlignment alignment;
	}

	public enum CameraClearFlags
	{
		Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4
	}

	public enum TextAnchor
	{
		UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
	}

	public enum TextAlignment
	{
		Left, Center, Right
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
	}
}
