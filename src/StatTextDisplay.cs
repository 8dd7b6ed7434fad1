/*
 * A stat label that updates on every change of its stat. With displayTime above 0 it starts
 * hidden; each change reactivates it, shows the value and restarts a timer that hides it again
 * after displayTime seconds. With 0 it just shows each new value.
 */
using UnityEngine;
public class StatTextDisplay : StatTextBase
{
	StatHandler.StatChangedEventHandler statDelegate = null;
	public float displayTime = 0.0f;
	float statValue = 0;

	void Start()
	{
		statDelegate = new StatHandler.StatChangedEventHandler(OnStatChanged);
		StatHandler.SubscribeToChanged(statName, statDelegate);

		if(displayTime > 0f)
		{
			HideTextMesh();
		}
	}	
	void OnDestroy()
	{
		StatHandler.UnsubscribeFromChanged(statName, statDelegate);
	}
	
	
	void HideTextMesh()
	{
		if (textMesh != null)
		{
			textMesh.renderer.enabled = false;
		}
		gameObject.SetActive(false);
	}

	void OnStatChanged(StatHandler.StatInfo stat)
	{
		statValue = stat.Value;
		
		if(displayTime > 0.0f)
		{
			if(gameObject.activeSelf)
			{
				gameObject.SetActive(false);
			}
			gameObject.SetActive(true);
			ShowTextMesh();
			CancelInvoke("HideTextMesh");
			Invoke("HideTextMesh", displayTime);
		}
		else
		{
			ShowTextMesh();
		}

	}

	void ShowTextMesh()
	{
		UpdateText(statValue.ToString());
	}

	
}
