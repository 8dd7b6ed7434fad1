/*
 * Downloads an image by URL with WWW in a coroutine and puts it on this object's MeshRenderer
 * material. SetImage starts LoadImage, which hands the texture to OnLoadedImage, or null if the
 * load fails.
 */
using UnityEngine;
using System.Collections;
using System;

public class ImageLoaderUIController : MonoBehaviour
{
	private const float MAX_LOAD_WAIT_TIME = 10.0f;
	
	private MeshRenderer avatarRenderer;
	
	void Start()
	{
		avatarRenderer = gameObject.GetComponent<MeshRenderer>();
	}
	
	public void SetImage(string imgUrl)
	{
		StartCoroutine( LoadImage(imgUrl, OnLoadedImage) );
	}
	
	private void OnLoadedImage (Texture2D texture)
	{
		// The null checks cover both a failed load and a load that finishes before Start has found
		// the renderer.
		if(avatarRenderer != null && texture != null)
		{
			avatarRenderer.material.mainTexture = texture;
		}
	}

	IEnumerator LoadImage (string url, Action<Texture2D> callback)
	{
		WWW www = new WWW (url);
		float elapsedTime = 0.0f;
		// Frame deltas are summed, so a request still pending after 10 seconds of game time is
		// abandoned and reported as a failure.
		while (!www.isDone) {
			elapsedTime += Time.deltaTime;
			if(elapsedTime >= MAX_LOAD_WAIT_TIME)
				break;
			yield return null;
		}
		
		if (!www.isDone || !string.IsNullOrEmpty(www.error)) {
			Debug.LogError ("ImageLoaderUIController.LoadImage >>> LoadImage Failed: url: " + url + "!!!");
			callback.Invoke(null);
			www.Dispose();
			yield break;
		}
		
		callback.Invoke(www.texture);
		
		// The texture is ready (www.isDone), clean up resources
		www.Dispose ();
	}
}
