using UnityEngine;

/// <summary>
/// While enabled, shows a copy of the compiled visuals of objectId: the child of metaDataGroup named
/// objectId (any group of MetadataListCompiler.instance when unset), or, once compiled, when it is not
/// there yet.
/// </summary>
public class VisualsFromCompiledMetadata : MonoBehaviour
{
	public string objectId;
	public Transform metaDataGroup;
	private GameObject visuals;
	private string shownObjectId;

	private void OnEnable()
	{
		MetadataListCompiler.instance.FinishedCompilingObjectEvent += OnFinishedCompiling;
		Show();
	}

	private void OnDisable()
	{
		MetadataListCompiler.instance.FinishedCompilingObjectEvent -= OnFinishedCompiling;
	}

	private void OnFinishedCompiling(string compiledObjectId)
	{
		if(compiledObjectId == objectId)
		{
			shownObjectId = null;
			Show();
		}
	}

	private void Show()
	{
		if(string.IsNullOrEmpty(objectId) || (visuals != null && shownObjectId == objectId))
		{
			return;
		}
		
		Transform metaData = metaDataGroup != null ? metaDataGroup.Find(objectId) : MetadataListCompiler.instance.Find(objectId);
		if(metaData == null)
		{
			return;
		}
		
		if(visuals != null)
		{
			Destroy(visuals);
		}
		
		visuals = Instantiate(metaData.gameObject, transform.position, transform.rotation) as GameObject;
		visuals.transform.parent = transform;
		shownObjectId = objectId;
	}
}
