/*
 * A settings popup whose music and sound-effect toggles write AudioManager volumes directly, with
 * 1 for on and 0 for off. Start raises the popup notification count and wires up the toggles, and
 * OnDestroy lowers the count again. The tutorial, notice, help and language handlers have empty
 * bodies.
 */
using UnityEngine;
using System.Collections;

public class SettingsPopUpController : PopupController
{
	[SerializeField] UIButton _tutorialButton;
	[SerializeField] UIButton _noticeButton;
	[SerializeField] UIButton _helpButton;
	[SerializeField] UIButton _languageButton;
	[SerializeField] UIButton _facebookButton;
	
	[SerializeField] UIOnOffButton _musicOnOffButton;
	[SerializeField] UIOnOffButton _soundFxOnOffButton;
	[SerializeField] UIOnOffButton _notificationOnOffButton;
	
	/// <summary>
	/// Guards the decrement in OnDestroy so that it happens at most once for each instance.
	/// </summary>
	bool _isDestroyed = false;
	
	SettingsPopUpController.Model _localModel;
	public class Model : PopupDataModel
	{
		public System.Action callback = null;
		
	}
	
	protected override IEnumerator Start () 
	{
		PopupManager.ModifyNotificationCount( 1 );					
		Configure();
		
		yield return 1;
	}
	
	void Configure()
	{
		// Each call adds another set of handlers, so Configure is called once, from Start.
		_musicOnOffButton.OnButton.ButtonPressedEvent += MusicOnCallback;
		_musicOnOffButton.OffButton.ButtonPressedEvent += MusicOffCallback;
		// Each toggle starts in the state that matches the current volume, where any volume above
		// 0 counts as on.
		_musicOnOffButton.Init(Singleton<AudioManager>.instance.MusicVolume > 0);
		
		_soundFxOnOffButton.OnButton.ButtonPressedEvent += SoundFxOnCallback;
		_soundFxOnOffButton.OffButton.ButtonPressedEvent += SoundFxOffCallback;
		_soundFxOnOffButton.Init(Singleton<AudioManager>.instance.SfxVolume > 0);
		
		// The notification toggle always starts off and gets no press handlers here.
		_notificationOnOffButton.Init(false);
	}
	
	void TutorialButton()
	{
	}
	
	void NoticeButton()
	{
	}
	
	void HelpButton()
	{
	}
	
	void LenguageButton()
	{
	}
	
	#region Music On Off
	void MusicOnCallback(tk2dButton source)
	{		
		Log.Warning("MusicOnCallback");
		Singleton<AudioManager>.instance.MusicVolume = 1f;
	}
	
	void MusicOffCallback(tk2dButton source)
	{
		Log.Warning("MusicOffCallback");
		Singleton<AudioManager>.instance.MusicVolume = 0f;
	}
	#endregion
	
	#region SoundFx On Off
	void SoundFxOnCallback(tk2dButton source)
	{		
		Log.Warning("SoundFxOnCallback");
		Singleton<AudioManager>.instance.SfxVolume = 1f;
	}
	
	void SoundFxOffCallback(tk2dButton source)
	{
		Log.Warning("SoundFxOffCallback");
		Singleton<AudioManager>.instance.SfxVolume = 0f;
	}
	#endregion
	
	/// <summary>
	/// Undoes the +1 that Start added to the popup notification count.
	/// </summary>
	void OnDestroy()
	{		
		if(_isDestroyed == false)
		{
			PopupManager.ModifyNotificationCount( -1 );
			_isDestroyed = true;
		}
	}
}
