using UnityEngine;

/// <summary>
/// Plays the game's sounds by name (clips from Resources "Audio/name") through the AudioManager.
/// While SfxEnabled is false, sound effects are skipped; music still plays.
/// </summary>
public class Jukebox
{
	/// <summary>
	/// Coins picked up in quick succession climb this scale; a pause starts it again.
	/// </summary>
	public static string[] SFX_COINS = { "sfx_coin_01", "sfx_coin_02", "sfx_coin_03", "sfx_coin_04", "sfx_coin_05" };
	private const float COIN_CHAIN_TIME = 0.5f;

	public static bool SfxEnabled = true;

	private static int coinIndex;
	private static float lastCoinTime = float.MinValue;

	public static void PlaySFX(string sfxName)
	{
		if (SfxEnabled)
		{
			Singleton<AudioManager>.instance.PlaySfx(Resources.Load<AudioClip>("Audio/" + sfxName));
		}
	}

	public static void PlayBGM(string bgmName)
	{
		Singleton<AudioManager>.instance.PlayMusic(Resources.Load<AudioClip>("Audio/" + bgmName));
	}

	public static void PlayCoinSFX(string[] scale)
	{
		if (Time.time - lastCoinTime > COIN_CHAIN_TIME)
		{
			coinIndex = 0;
		}
		lastCoinTime = Time.time;
		PlaySFX(scale[Mathf.Min(coinIndex, scale.Length - 1)]);
		coinIndex++;
	}

	public static void PlayObstacleDeath()
	{
		PlaySFX("sfx_obstacle_death");
	}
}
