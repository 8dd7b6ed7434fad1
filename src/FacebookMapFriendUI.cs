/*
 * Shows friends' avatars at one spot as a stack of frames that a press fans out into a grid and
 * folds back again. AddFriendMissionStatus clones the hidden template frame for each friend and
 * loads its avatar. OnPress switches between ExpandFrames and CollapseFrames, using a pending
 * Invoke of WaitToPress as a 0.3 s press lock. After a collapse, FinishCollapse hides every frame
 * except the first.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using static ServerUtilities;

public class FacebookMapFriendUI : MonoBehaviour 
{
	[System.Serializable]
	public class FrameInfo
	{
		public GameObject frame;
		public tk2dSprite frameSprite;
		public Vector3 desiredLocalPosition;
		public FrameInfo()
		{
		}
	}
	
	public enum FrameState
	{
		Collapsed = 0,
		Expanded
	}
	
	[SerializeField]
	private GameObject baseFrame;
	[SerializeField]
	private tk2dSprite collapsedFrameSprite;
	[SerializeField]
	private tk2dSprite singleFrameSprite;
	
	[SerializeField]
	private List<FrameInfo> frameInfoList;
	[SerializeField]
	private FrameState currentFrameState;
	
	[SerializeField]
	private float frameSize = 64.0f;
	
	private void Awake ()
	{
		// The serialized list is replaced with an empty one, so Init destroys nothing here and
		// only hides the template and both indicator sprites.
		frameInfoList = new List<FrameInfo>();
		Init();
	}
	
	public void Init ()
	{
		for (int i = 0; i < frameInfoList.Count; i++)
		{
			Destroy(frameInfoList[i].frame);
		}
		frameInfoList.Clear();
		baseFrame.SetActive(false);
		
		collapsedFrameSprite.Alpha = 0.0f;
		singleFrameSprite.Alpha = 0.0f;
	}
	
	public void AddFriendMissionStatus (FBFriendMissionStatusDataModel missionStatus)
	{
		CreateFriendFrame();
		
		ImageLoaderUIController imageController = frameInfoList[frameInfoList.Count-1].frame.GetComponentInChildren<ImageLoaderUIController>();
		
		imageController.SetImage(missionStatus.avatarUrl);	
	}
	
	private void ExpandFrames ()
	{
		if(frameInfoList.Count <= 1)
		{
			return;
		}
		
		// Grid width is the floor of the square root of the count. Five frames give 2 columns,
		// laid out at (0,0) (64,0) (0,64) (64,64) (0,128). Two or three frames give width 1, so
		// they stay in one row along x.
		int maxWidthCount = Mathf.FloorToInt(Mathf.Sqrt(frameInfoList.Count));
		
		int horizontalOffsetCounter = 0;
		int verticalOffsetCounter = 0;
		
		Vector3 startingPoint = Vector3.zero;
		startingPoint.z -= 5.0f;
		
		for(int i = 0; i < frameInfoList.Count; ++i)
		{
			Vector3 desiredPosition = startingPoint;
			desiredPosition += Vector3.right * (horizontalOffsetCounter*frameSize);
			
			// Each later frame is pushed 0.01 further along z, so overlapping frames keep a fixed
			// draw order.
			if(i > 0) desiredPosition += Vector3.forward * (i*0.01f);
			
			horizontalOffsetCounter++;
			
			if(maxWidthCount >= 2)
			{
				desiredPosition += Vector3.up * (verticalOffsetCounter*frameSize);
				
				if(horizontalOffsetCounter >= maxWidthCount)
				{
					horizontalOffsetCounter = 0;
					verticalOffsetCounter++;
				}
			}
			
			frameInfoList[i].desiredLocalPosition = desiredPosition;
			
			// The first frame is never moved or faded here; it stays at the stack point.
			if(i > 0)
			{
				HOTween.To(frameInfoList[i].frameSprite, 0.25f, "Alpha", 1.0f);
			}
			
			if(i > 0)
			{
				HOTween.To(frameInfoList[i].frame.transform, 
							0.25f,
							new TweenParms().Prop("localPosition", frameInfoList[i].desiredLocalPosition).Ease(EaseType.EaseOutBack));
			}
		}
		
		if(collapsedFrameSprite != null)
		{
			HOTween.To(collapsedFrameSprite, 0.33f, "Alpha", 0.0f);
		}
		
		if(singleFrameSprite != null)
		{
			HOTween.To(singleFrameSprite, 0.33f, "Alpha", 1.0f);
		}
	}
	
	private void CollapseFrames ()
	{
		for(int i = 0; i < frameInfoList.Count; ++i)
		{
			// Every frame, the first included, folds back to the origin with the same 0.01 z step
			// per index that CreateFriendFrame gave it.
			frameInfoList[i].desiredLocalPosition = Vector3.zero;
			frameInfoList[i].desiredLocalPosition += Vector3.forward * (i*0.01f);
			
			HOTween.To(frameInfoList[i].frameSprite, 0.25f, "Alpha", 0.0f);
			
			if(i > 0)
			{
				HOTween.To(	frameInfoList[i].frame.transform, 
							0.1f, 
							new TweenParms().Prop("localPosition", frameInfoList[i].desiredLocalPosition).Ease(EaseType.Linear));
			}
		}
		
		if(frameInfoList.Count > 1 && collapsedFrameSprite != null)
		{
			HOTween.To(collapsedFrameSprite, 0.25f, "Alpha", 1.0f);
			
			// Expanding faded the single sprite in; the collapsed stack shows without it.
			if(singleFrameSprite != null)
			{
				HOTween.To(singleFrameSprite, 0.25f, "Alpha", 0.0f);
			}
		}
		else if(singleFrameSprite != null)
		{
			HOTween.To(singleFrameSprite, 0.25f, "Alpha", 1.0f);
		}
		
		// FinishCollapse runs after the 0.25 s fades. OnPress cancels it if the frames are
		// expanded again before then.
		Invoke("FinishCollapse", 0.25f);
	}
	
	private void OnPress ()
	{
		// WaitToPress has an empty body; only its pending Invoke matters, and it blocks any
		// further press for 0.3 s.
		if(!IsInvoking("WaitToPress"))
		{
			Invoke("WaitToPress", 0.3f);
			
			for(int i = 1; i < frameInfoList.Count; ++i)
			{
				// Frames hidden by an earlier FinishCollapse are shown again before either tween
				// runs.
				frameInfoList[i].frame.SetActive(true);
			}
			
			CancelInvoke("FinishCollapse");
			
			if(currentFrameState == FrameState.Collapsed)
			{
				ExpandFrames();
				
				currentFrameState = FrameState.Expanded;
			}
			else if(currentFrameState == FrameState.Expanded)
			{
				CollapseFrames();
				
				currentFrameState = FrameState.Collapsed;
			}
		}
	}
	
	private void WaitToPress ()
	{
	}
	
	private void FinishCollapse ()
	{
		for(int i = 1; i < frameInfoList.Count; ++i)
		{
			frameInfoList[i].frame.SetActive(false);
		}
	}
	
	private void CreateFriendFrame ()
	{
		// The template is inactive after Init, so the clone starts inactive and has to be
		// activated.
		GameObject newFrame = Instantiate(baseFrame, transform.position, transform.rotation) as GameObject;
		
		newFrame.SetActive(true);
		
		newFrame.transform.parent = transform;
		
		newFrame.transform.localPosition += Vector3.forward * (frameInfoList.Count*0.01f);
		
		FrameInfo newFrameInfo = new FrameInfo();
		
		newFrameInfo.frame = newFrame;
		newFrameInfo.frameSprite = newFrame.GetComponent<tk2dSprite>();
		newFrameInfo.frameSprite.Alpha = 0.0f;
		newFrameInfo.desiredLocalPosition = Vector3.zero;
		
		frameInfoList.Add(newFrameInfo);
		
		// A single frame shows the single sprite. A second or later frame switches to the
		// collapsed stack sprite.
		if(frameInfoList.Count == 1)
		{
			collapsedFrameSprite.Alpha = 0.0f;
			singleFrameSprite.Alpha = 1.0f;
		}
		else
		{
			collapsedFrameSprite.Alpha = 1.0f;
			singleFrameSprite.Alpha = 0.0f;
		}
	}
}
