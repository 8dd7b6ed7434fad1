/*
 * Resolves an audio clip by name, preferring a local Resources copy and otherwise fetching it
 * through the base proxy's UpdateAsset. ProcessAsset stores the result, and the audioClip property
 * exposes it.
 */
using UnityEngine;
using System.Collections;

public class SoundProxy : BaseProxy<AudioClip>
{
    private AudioClip clip;

    public AudioClip audioClip
    {
        get
        {
            return clip;
        }
    }

    public virtual IEnumerator ChangeAssetCoroutine(string assetName, int bundleId)
    {
        this.assetName = assetName;
        this.bundleId = bundleId;

        if (clip != null)
        {
            // The previous clip is destroyed before the new one is looked up.
            Destroy(clip);
        }

        // Resources.Load takes paths without an extension, so "sfx/click.wav" is looked up as
        // "sfx/click". A name with no dot skips the local lookup.
        int dotIndex = string.IsNullOrEmpty(assetName) ? -1 : assetName.LastIndexOf('.');

        if (dotIndex >= 0)
        {
            string trimmedAssetName = assetName.Remove(dotIndex);
            AudioClip localAsset = Resources.Load(trimmedAssetName) as AudioClip;

            if (localAsset != null)
            {
                yield return StartCoroutine(ProcessAsset(localAsset));
                yield break;
            }
        }

        // A remote fetch needs a non-empty name and a bundle id other than -1.
        if (!string.IsNullOrEmpty(assetName) && bundleId != -1)
        {
            yield return StartCoroutine(UpdateAsset(true));
        }
    }

    protected override IEnumerator ProcessAsset(AudioClip clip)
    {
        this.clip = clip;

        yield break;
    }

}
