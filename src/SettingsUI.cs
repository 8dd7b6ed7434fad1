/*
 * Holds the settings screen's sound and shop button references, and passes volume values unchanged
 * to the audio manager's music and effects properties.
 */
using UnityEngine;
using System.Collections.Generic;

public class SettingsUI : MonoBehaviour 
{
	#region SIMLISH
		[SerializeField] private GameObject musicSoundButton;
		[SerializeField] private GameObject soundFXSoundButton;
	#endregion
	
	#region ID LICIOUS
		[SerializeField] private List<ShopButton> shopButtons;
	#endregion

	void Start () 
	{
	}
	
	void Update () 
	{
	}
	
	void SetMusicVolume(float volume) 
	{
		AudioManager.instance.MusicVolume = volume;
	}
	
	void SetSFXVolume(float volume) 
	{
		AudioManager.instance.SfxVolume = volume;
	}
}
