/*
 * On each enable, moves the free-continue dialog to the anchor's world height while keeping its
 * own x and z.
 */
using UnityEngine;

public class ContinuePopupUIBehaviour : MonoBehaviour
{
	
		[SerializeField]GameObject lowerLeftAnchor = null;
		[SerializeField]GameObject freeContinueDialog = null;

		void OnEnable()
		{
			Vector3	temp = freeContinueDialog.transform.position;
			temp.y = lowerLeftAnchor.transform.position.y;
			freeContinueDialog.transform.position = temp;
		}
}
