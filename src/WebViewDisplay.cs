using UnityEngine;

/// <summary>
/// A web view (the map's help page) at the URL SetUrl gives, visible while this object is active.
/// </summary>
public class WebViewDisplay : MonoBehaviour
{
	private WebViewObject webView;

	public void SetUrl(string url)
	{
		if(webView == null)
		{
			webView = WVOFactory.getWebViewObject();
			webView.transform.parent = transform;
		}
		
		webView.RequestURL(url);
		webView.SetVisibility(gameObject.activeInHierarchy);
	}

	private void OnEnable()
	{
		if(webView != null)
		{
			webView.SetVisibility(true);
		}
	}

	private void OnDisable()
	{
		if(webView != null)
		{
			webView.SetVisibility(false);
		}
	}
}
