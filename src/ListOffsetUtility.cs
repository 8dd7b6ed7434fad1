/*
 * Keeps an object from passing one chosen screen edge of a camera's view. A coroutine started in
 * Start projects the object's position to screen space each frame, clamps it to that edge if it
 * has crossed it, and projects it back to world space.
 */
using UnityEngine;
using System.Collections;

public class ListOffsetUtility : MonoBehaviour {

	public Camera sourceCamera;
	public enum OffsetType{
		top,
		bottom,
		right,
		left
	};
	public OffsetType offsetType = OffsetType.bottom;
	
	private bool transitionDone = false;
	private Transform _transform;
	
	void Awake() {
		_transform = transform;
	}
	
	void Start() {
		
		StartCoroutine(UpdatePosition());
	}
	
	IEnumerator UpdatePosition() {
		
		
		while(!transitionDone) {
			// Screen x and y are in pixels, and z is the distance from the camera; z is kept so
			// the clamped point maps back at the same depth.
			Vector3 positionInWorld = 	sourceCamera.WorldToScreenPoint(_transform.position);
			Vector3 finalPosition = new Vector3();
			bool changePosition = false;
			
			switch(offsetType){
				
			case OffsetType.bottom :
				// Only the edge chosen by offsetType is checked. For bottom, a screen y of -12
				// becomes 0, while x and z stay the same.
				if(positionInWorld.y <= 0) {
					finalPosition = new Vector3(positionInWorld.x,0, positionInWorld.z);
					changePosition = true;
				}
				
				break;
			case OffsetType.top :
				if(positionInWorld.y >= Screen.height) {
					finalPosition = new Vector3(positionInWorld.x,Screen.height, positionInWorld.z);
					changePosition = true;
				}
				
				break;		
			case OffsetType.left :
				if(positionInWorld.x <= 0 ){
					finalPosition = new Vector3(0,positionInWorld.y , positionInWorld.z);
					changePosition = true;
				}
				break;		
			case OffsetType.right :
				if(positionInWorld.x >= Screen.width){
					finalPosition = new Vector3(Screen.width,positionInWorld.y , positionInWorld.z);
					changePosition = true;
				}
				break;		
				
			}
			
			if(changePosition) {	
				finalPosition = sourceCamera.ScreenToWorldPoint(finalPosition);
				_transform.position = finalPosition;
			}
			
			// Waits one frame, then repeats while transitionDone is false.
			yield return 0;
		}
	}
	
	void Update () {
	
	}
}
