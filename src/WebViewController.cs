/*
 * Shows a web page whose URL is read from the loading manager's persistent store. Start creates
 * the web view, sizes it and parents it under this object. The view starts pushed off-screen by
 * verticalHide, and HOTween animates its offset in or out on scene transitions. Half a second
 * after start, the scene transition popup is hidden.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections;

public class WebViewController : MonoBehaviour {
	protected int offsetLeft 	= 0;
	protected int offsetTop 	= 0;
	protected int offsetRight 	= 0;
	/// <summary>
	/// Evaluated when the component is created. For example, with a screen height of 1000 it gives
	/// 90.
	/// </summary>
	protected int offsetBottom 	= (int)(Screen.height*0.09);
	int verticalHide = 1000;
	float TimeToMove = 0f;
	
 	protected WebViewObject myWebView = null;
    protected string _URL 	= null;
	int loadingId = 0;
	
	void Start() {
		StartCoroutine(IsRequestReadyCoroutine());
		
		// If the stored value is not a string, the as cast yields null.
		_URL = LoadingManager.persistentStore["URL"] as string;
		
		Log.Warning(_URL);
		
		myWebView = WVOFactory.getWebViewObject();

		// Must run after myWebView is assigned, because it writes to the view.
		DefineAspectRatio();
		
		myWebView.RequestURL(_URL);
		myWebView.transform.parent = transform;
		
		myWebView.SetVisibility(true);
	}
	
	System.Collections.IEnumerator IsRequestReadyCoroutine()
	{
		yield return new WaitForSeconds(0.5f);
		
		LoadingPopupManager.HideSceneTransitionPopUp();
	}
	

	protected void DefineAspectRatio(){
		// Starts the view shifted 1000 units off-screen. The next lines then set the on-screen
		// offsets: at height 1000, top becomes 100 and bottom 90.
		myWebView.SetNewOffset = new Vector4(offsetLeft, offsetTop-verticalHide, offsetRight, offsetBottom+verticalHide);
		offsetTop = (int)(Screen.height*0.1);
		offsetBottom = (int)(Screen.height*0.09);
	}
	
	public void OnBeginTransitionOut()
	{
        // HOTween tweens the property named "SetNewOffset" by reflection. With TimeToMove at 0,
        // the offset jumps to the hidden position immediately.
        HOTween.To(myWebView, TimeToMove, new TweenParms().Prop("SetNewOffset", new Vector4(offsetLeft, offsetTop-verticalHide, offsetRight, offsetBottom+verticalHide)));
	}
	
	public void OnBeginTransitionIn()
	{
			Debug.Log("HelpController.OnBeginTransitionIn init");
			
			MyOwnBeginTransitionIn();
			
			Debug.Log("HelpController.OnBeginTransitionIn end");
	}
	
	public void MyOwnBeginTransitionIn()
	{
			Debug.Log("HelpController.MyOwnBeginTransitionIn");
		
			// Moves the view to the visible offsets computed in DefineAspectRatio, so Start must
			// have run first.
			HOTween.To(myWebView, TimeToMove, new TweenParms().Prop("SetNewOffset", new Vector4(offsetLeft, offsetTop, offsetRight, offsetBottom)));
	}
	
	void OnCloseButton()
	{
	}
}
