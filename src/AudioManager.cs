/*
 * Each channel gets its own child AudioSource, made by Source the first time that channel is
 * needed. Both the play methods and the volume setters go through Source, so setting a volume
 * before anything plays still creates the source and applies the value to it.
 */
using UnityEngine;

/// <summary>
/// Plays music and sound effects over two AudioSources of its own; MusicVolume and SfxVolume are kept
/// in PlayerPrefs ("MusicVolume", "SfxVolume"; 1 until set).
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
	private AudioSource musicSource;
	private AudioSource sfxSource;

	public float MusicVolume
	{
		get { return PlayerPrefs.GetFloat("MusicVolume", 1f); }
		set
		{
			PlayerPrefs.SetFloat("MusicVolume", value);
			Source(ref musicSource, "Music").volume = value;
		}
	}

	public float SfxVolume
	{
		get { return PlayerPrefs.GetFloat("SfxVolume", 1f); }
		set
		{
			PlayerPrefs.SetFloat("SfxVolume", value);
			Source(ref sfxSource, "Sfx").volume = value;
		}
	}

	public void PlayMusic(AudioClip music)
	{
		AudioSource source = Source(ref musicSource, "Music");
		source.clip = music;
		source.loop = true;
		source.volume = MusicVolume;
		source.Play();
	}

	public void PlaySfx(AudioClip sfx)
	{
		AudioSource source = Source(ref sfxSource, "Sfx");
		source.clip = sfx;
		source.volume = SfxVolume;
		// A null clip or a volume of 0 skips Play, though the clip is still assigned.
		if(sfx != null && source.volume > 0)
		{
			source.Play();
		}
	}

	private AudioSource Source(ref AudioSource source, string name)
	{
		// Creates the source only once; later calls reuse the object stored through the ref field.
		if(source == null)
		{
			GameObject holder = new GameObject(name);
			holder.transform.parent = transform;
			source = holder.AddComponent<AudioSource>();
			source.playOnAwake = false;
		}
		return source;
	}
}
