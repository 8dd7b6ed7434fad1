using UnityEngine;

/// <summary>
/// Keeps this renderer shown or hidden with the parent's renderer.
/// </summary>
public class DetermineParentRender : MonoBehaviour {

	MeshRenderer _meshRenderer;
	MeshRenderer parentRenderer;


	// Use this for initialization
	void Start () {
		_meshRenderer = GetComponent< MeshRenderer >();
		parentRenderer = transform.parent.GetComponent< MeshRenderer >();
		if( !parentRenderer )
		{
			// Disabled without a parent renderer so Update never reads a null one.
			enabled = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(_meshRenderer.enabled != parentRenderer.enabled)
		{
			_meshRenderer.enabled = parentRenderer.enabled;
		}
	}
}
