// Stand-in for NGUI (UIRoot): the UI root's sizing settings, read by the lists to convert pixels to UI units.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public bool automatic = true;
	public int manualHeight = 720;
}
