using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds objects made ahead of use (references); GetReference hands out, once, the first one named as
/// asked, or null, and the caller instantiates the prefab itself.
/// </summary>
public class LoadedReferenceManager : MonoBehaviour
{
	private static LoadedReferenceManager _instance;
	public List<GameObject> references = new List<GameObject>();

	public static LoadedReferenceManager instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new GameObject("LoadedReferenceManager").AddComponent<LoadedReferenceManager>();
			}
			return _instance;
		}
	}

	private void Awake()
	{
		if(_instance == null)
		{
			_instance = this;
		}
	}

	public GameObject GetReference(string name)
	{
		for(int i = 0; i < references.Count; i++)
		{
			if(references[i] != null && references[i].name == name)
			{
				GameObject reference = references[i];
				references.RemoveAt(i);
				return reference;
			}
		}
		return null;
	}
}
