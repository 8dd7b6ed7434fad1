// Stand-in for the customised unity-webview plugin: a web view that only keeps its state (URL, visibility, offset).
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public string url;
	public bool visible;
	Vector4 offset;

	// Left, top, right, bottom margins in pixels; a property so tweens can move it by name.
	public Vector4 SetNewOffset
	{
		get { return offset; }
		set { offset = value; }
	}

	public void RequestURL(string aUrl)
	{
		url = aUrl;
	}

	public void SetVisibility(bool aVisible)
	{
		visible = aVisible;
	}
}

public static class WVOFactory
{
	public static WebViewObject getWebViewObject()
	{
		return new GameObject("WebViewObject").AddComponent<WebViewObject>();
	}
}
