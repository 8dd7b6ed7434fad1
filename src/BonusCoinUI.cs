/*
 * Shows a short popup for one StatHandler stat. Each change schedules DoBonusCoinUI 0.1 s later
 * and restarts that delay on every further change. DoBonusCoinUI reveals the text and tweens it
 * from zero scale while moving it up 60 units, and it can also slide an icon across the text.
 * HideElements hides everything 0.5 s after the latest show. With useRelativePositions, the object
 * is moved while shown to a normal or an invincible position, which the player's invincibility
 * events switch between, and it returns to its original local position when hidden.
 */
using UnityEngine;

public class BonusCoinUI : MonoBehaviour {


	[SerializeField]
	string statName = string.Empty;
	
	[SerializeField]
	tk2dTextMesh textMesh = null;
	
	[SerializeField]
	GameObject bonusIcon = null;

	Vector3 bonusIconStartPos = Vector3.zero;

	GoTweenConfig bonusIconMoveConfig = null;
	GoTweenConfig scaleUpConfig = null;
	GoTweenConfig alphaShiftConfig = null;

	StatHandler.StatChangedEventHandler statDelegate = null;
	
	[SerializeField]
	string text = string.Empty;

	
	public bool useRelativePositions = false;
	Vector3 origPos = new Vector3();
	Vector3 currentShowingPosition = new Vector3();
	[SerializeField]
	Vector3 normalShowingPosition = new Vector3();
	[SerializeField]
	Vector3 invincibleShowingPosition = new Vector3();

	Color origColor = new Color();
	Color alphaedColor = new Color();

	PlayerComponent player = null;

	void Awake()
	{
		origPos = transform.localPosition;
		if(useRelativePositions)
		{
			currentShowingPosition = normalShowingPosition;
		}

		statDelegate = new StatHandler.StatChangedEventHandler(OnStatChanged);
		StatHandler.SubscribeToChanged(statName, statDelegate);

		// Requires a GameObject named Player that holds a PlayerComponent.
		player = GameObject.Find("Player").GetComponent<PlayerComponent>();

		HideElements();


	}
	void OnDestroy()
	{
		StatHandler.UnsubscribeFromChanged(statName, statDelegate);
	}

	void OnEnable()
	{
		if(bonusIcon)
		{
			// The icon moves from just left of the text to just right of it and 45 units up; text
			// and icon half-widths of 30 and 10 place it 40 units to each side.
			bonusIconStartPos = textMesh.transform.localPosition - Vector3.right * (textMesh.renderer.bounds.extents.x + bonusIcon.renderer.bounds.extents.x);
			Vector3 bonusIconEndPos = textMesh.transform.localPosition + Vector3.right * (textMesh.renderer.bounds.extents.x + bonusIcon.renderer.bounds.extents.x) ;
				bonusIconEndPos.y += 45;
			bonusIconMoveConfig = new GoTweenConfig().setEaseType(GoEaseType.CubeInOut).localPosition(bonusIconEndPos, false);
		}
		scaleUpConfig = new GoTweenConfig().setEaseType(GoEaseType.CubeInOut).addTweenProperty(new PositionTweenProperty(new Vector3(0f, 60f, 0f), true, true)).addTweenProperty(new ScaleTweenProperty(Vector3.one, false));
		
		if(useRelativePositions)
		{
			player.InvincibleStartedEvent += OnStartInvincibleMode;
			player.InvincibleEndedEvent += OnEndInvincibleMode;
		}

	}

	void OnDisable()
	{
		if(useRelativePositions)
		{
			player.InvincibleStartedEvent -= OnStartInvincibleMode;
			player.InvincibleEndedEvent -= OnEndInvincibleMode;
		}
	}
	
	void OnStartInvincibleMode(float duration)
	{
		currentShowingPosition = invincibleShowingPosition;
	}
	void OnEndInvincibleMode()
	{
		currentShowingPosition = normalShowingPosition;
	}
	
	/// <summary>
	/// An unchanged name does nothing; a new name gets a fresh delegate subscribed.
	/// </summary>
	public void SetStatName(string newName)
	{
		if(statName != newName)
		{
			statName = newName;
			statDelegate = new StatHandler.StatChangedEventHandler(OnStatChanged);
			StatHandler.SubscribeToChanged(statName, statDelegate);
		}
	}

	/// <summary>
	/// Replaces the text and colour only while the current text begins with "+".
	/// </summary>
	public void SetText(string newText, Color petColor)
	{
		if(textMesh.text.StartsWith("+"))
		{
			textMesh.color = petColor;
			textMesh.text = newText;
			textMesh.Commit();
		}
	}

	/// <summary>
	/// Empty; its name serves with Invoke and IsInvoking as a 0.4 s timer so that a repeat show
	/// does not restart a running icon tween.
	/// </summary>
	void FinishedBonusIcon()
	{
		
	}
	
	/// <summary>
	/// The same timer role for the text tween.
	/// </summary>
	void FinishedText()
	{

		
	}


	void HideElements()
	{
		textMesh.gameObject.SetActive(false);

		if (bonusIcon)
		{
			bonusIcon.SetActive(false);
		}

		if(useRelativePositions)
		{
			gameObject.transform.localPosition = origPos;
		}
	}

	void OnStatChanged(StatHandler.StatInfo stat)
	{
		// Several changes within 0.1 s produce one popup.
		CancelInvoke("DoBonusCoinUI");
		Invoke("DoBonusCoinUI", 0.1f);
	}


	void DoBonusCoinUI()
	{
		if(useRelativePositions)
		{
			gameObject.transform.localPosition = currentShowingPosition;
		}

		textMesh.gameObject.SetActive(true);
		
		if(!IsInvoking("FinishedBonusIcon"))
		{
			Invoke("FinishedBonusIcon", 0.4f);
			
			if (bonusIcon)
			{
				bonusIcon.transform.localPosition = bonusIconStartPos;
				Go.to(bonusIcon.transform, 0.4f, bonusIconMoveConfig);
			}
		}
		
		if(!IsInvoking("FinishedText"))
		{
			Invoke("FinishedText", 0.4f);
			textMesh.transform.localPosition = Vector3.zero;
			textMesh.transform.localScale = Vector3.zero;
			Go.to(textMesh.transform, 0.4f, scaleUpConfig);
		}
		// Keeps the popup up for 0.5 s after the latest show.
		CancelInvoke("HideElements");
		Invoke("HideElements", 0.5f);
		
		
	}

}
