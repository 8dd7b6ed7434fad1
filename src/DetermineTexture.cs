/*
 * Swaps a child sprite to match the level theme, loading a prefab named by the theme plus this
 * object's name from Resources. That sprite shows outside fever, and a prefab named "Fever" plus
 * the object's name shows during the "Fever" theme. It listens for LevelGenerator theme changes
 * from Awake until OnDestroy.
 */
using UnityEngine;
using System.Collections;

public class DetermineTexture : MonoBehaviour {

	private GameObject sprite;
	private string spriteTheme;
	[SerializeField] private GameObject feverSprite;
	private string themeToChangeTo;
	
	void Awake()
	{
		LevelGenerator.OnThemeEventChanged += LevelThemeChanged;
	}
	
	void Start()
	{
		StartCoroutine(LoadFever());
	}
	
	IEnumerator LoadFever()
	{
		if(feverSprite == null)
		{
			// Loaded only when no fever sprite has been assigned in the inspector.
			feverSprite = Instantiate(Resources.Load("Fever"+gameObject.name)) as GameObject;
			feverSprite.transform.parent = transform;
			feverSprite.transform.localPosition = Vector3.zero;
		}
		yield return null;
	}
	
	void OnDestroy()
	{
		LevelGenerator.OnThemeEventChanged -= LevelThemeChanged;
	}
	
	void LevelThemeChanged(string oldTheme, string newTheme)
	{
		LoadTheme(oldTheme, newTheme);
	}
	
	void LoadTheme(string oldTheme, string newTheme)
	{
		if(newTheme == "Fever")
		{
			if(sprite != null)
			{
				sprite.SetActive(false);
			}
			if(feverSprite != null)
			{
				feverSprite.SetActive(true);
			}
		}
		else
		{
			// Made from the first non-fever theme and kept through fever; another theme replaces it.
			if(sprite == null || spriteTheme != newTheme)
			{
				if(sprite != null)
				{
					Destroy(sprite);
				}
				// The resource name is the theme followed by the object name, so theme "Forest" on
				// an object named "Tree" loads "ForestTree".
				sprite = Instantiate(Resources.Load(newTheme+gameObject.name)) as GameObject;
				spriteTheme = newTheme;
				sprite.transform.parent = transform;
				sprite.transform.localPosition = Vector3.zero;
			}
			
			if(sprite != null)
			{
				sprite.SetActive(true);
			}
			if(feverSprite != null)
			{
				feverSprite.SetActive(false);
			}
		}
	}
}
