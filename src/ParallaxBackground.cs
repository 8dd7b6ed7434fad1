/*
 * Scrolls three background layers by writing their offsets and the sky tint into the background
 * material every frame, while a mission is playing. Layer speeds and tint come in through the
 * public setters. Theme background prefabs are loaded from Resources by theme name plus this
 * object's name and parented here. The fever background is loaded once at Start. A fever theme
 * event only switches which background is active, so the last theme background is kept for when
 * fever ends.
 */
using UnityEngine;
using System.Collections;

public class ParallaxBackground : MonoBehaviour
{
	private GameObject themeBackground = null;
	private string themeBackgroundTheme = null;
	private Material themeMaterial = null;
	private GameObject feverBackground = null;
	private Material feverMaterial = null;
	
	/// <summary>
	/// Replaced in Start by 1 / background width, so a layer speed in pixels per second becomes a
	/// fraction of the width; a native height of 720 gives width 1280 and a scale of 1/1280.
	/// </summary>
	private float scrollScale = 1.0f/1280.0f;
	
	private Layer skyLayer	= new Layer();
	private Layer farLayer	= new Layer();
	private Layer midLayer	= new Layer();
	
	private Vector2 BackgroundSize
	{
		get
		{
			tk2dCamera cam = tk2dCamera.Instance;
			float height = cam.nativeResolutionHeight;
			float width = height * 16.0f/9.0f;
			return new Vector2(width, height);
		}
	}
	
	void Awake()
	{
		LevelGenerator.OnThemeEventChanged += LevelThemeChanged;
	}
	
	void Start()
	{
		skyLayer.Reset();
		farLayer.Reset();
		midLayer.Reset();
		
		// StartCoroutine runs LoadFever up to its yield at once, so feverMaterial is set before
		// the first Update.
		StartCoroutine(LoadFever());
		
		Vector2 size = BackgroundSize;
		scrollScale = 1.0f / size.x;
	}
	
	void Update()
	{
		if(!MissionManager.IsMissionPlaying())
		{
			return;
		}
		
		float dt = Time.deltaTime;
		skyLayer.Update(scrollScale, dt);
		farLayer.Update(scrollScale, dt);
		midLayer.Update(scrollScale, dt);
		
		// update the shader
		UpdateShader(themeMaterial);
		UpdateShader(feverMaterial);
	}
	
	private void UpdateShader(Material material) 
	{
		// pass along the shader effect
		material.SetColor("_SkyTint", skyLayer.tint);
		material.SetFloat("_SkyOffset", skyLayer.offset);
		material.SetFloat("_FarOffset", farLayer.offset);
		material.SetFloat("_MidOffset", midLayer.offset);
	}
	
	void OnDestroy()
	{
		LevelGenerator.OnThemeEventChanged -= LevelThemeChanged;
	}
	
	public void SetSkyLayerTint(Color tint)
	{
		skyLayer.tint = tint;
	}
	
	public void SetFarLayerSpeed(float speed)
	{
		farLayer.speed = speed;
	}
	
	public void SetMidLayerSpeed(float speed)
	{
		midLayer.speed = speed;
	}
		
	private class Layer
	{
		public float direction;
		public float speed;
		public float offset;
		public Color tint;
		
		public string uniform;
		
		public Layer()
		{
			Reset();
		}
		
		public void Reset()
		{
			direction = 1.0f;
			speed = 0.0f;
			offset = 0.0f;
			tint = Color.white;
		}
		
		public void Update(float scale, float dt)
		{
			// C# % keeps the sign of the dividend, so offsets stay within (-1, 1); 0.9 plus a step
			// of 0.2 wraps to 0.1.
			offset = (offset + speed * scale * direction * dt) % 1.0f;
		}
	}
	
	private void LevelThemeChanged(string oldTheme, string newTheme)
	{
		LoadTheme(oldTheme, newTheme);
	}
	
	private void LoadTheme(string oldTheme, string newTheme)
	{
		// Fever only toggles visibility. The fever background is loaded once in Start, and the
		// theme background is kept for when fever ends; another theme's background replaces it.
		if(newTheme == "Fever")
		{
			if(themeBackground != null)
			{
				themeBackground.SetActive(false);
			}
			
			if(feverBackground != null)
			{
				feverBackground.SetActive(true);
			}
		}
		else
		{
			// Reloads only when no theme background exists or the theme differs; the old instance
			// is destroyed first.
			if(themeBackground == null || themeBackgroundTheme != newTheme)
			{
				if(themeBackground != null)
				{
					Destroy(themeBackground);
				}
				// Load the background group based on the name of the gameObject.
				themeBackground = LoadPrefab(newTheme + this.gameObject.name);
				themeBackgroundTheme = newTheme;
				
				MeshRenderer meshRenderer = themeBackground.renderer as MeshRenderer;
				// sharedMaterial is the asset material, so the parameters set on it reach every
				// renderer that shares it.
				themeMaterial = meshRenderer.sharedMaterial;
				UpdateShader(themeMaterial);
			}
			
			if(themeBackground != null)
			{
				themeBackground.SetActive(true);
			}
			
			if(feverBackground != null)
			{
				feverBackground.SetActive(false);
			}
		}
	}
	
	private IEnumerator LoadFever()
	{
		if(feverBackground == null)
		{
			feverBackground = LoadPrefab("Fever" + this.gameObject.name);
			
			MeshRenderer meshRenderer = feverBackground.renderer as MeshRenderer;
			feverMaterial = meshRenderer.sharedMaterial;
			UpdateShader(feverMaterial);
		}
		
		yield return null;
	}
	
	private GameObject LoadPrefab(string name)
	{
		GameObject loadedPrefab = Instantiate(Resources.Load(name)) as GameObject;
		loadedPrefab.transform.parent = this.transform;
		
		Vector2 size = BackgroundSize;
		// Centered horizontally and lifted by half the height; x and z scale follow the 16:9
		// background size.
		loadedPrefab.transform.localPosition = new Vector3(0.0f, size.y * 0.5f, 0.0f);
		loadedPrefab.transform.localScale = new Vector3(size.x * 0.10f, 1.0f, size.y * 0.10f);
		return loadedPrefab;
	}
}
