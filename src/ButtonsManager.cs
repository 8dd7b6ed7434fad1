/*
 * Abstract MonoBehaviour whose subclasses must register BalloonButtonsBehaviour instances, show or
 * hide them, and handle close notifications.
 */
using UnityEngine;

public abstract class ButtonsManager : MonoBehaviour
{
	public abstract int RegisterButtons(BalloonButtonsBehaviour buttons);
	public abstract void ShowButtons(int index);
	public abstract void HideButtons();
	public abstract void HideButtons(int index);
	public abstract void NotifyButtonsClosed();
}
