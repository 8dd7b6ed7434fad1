/*
 * Replaces a UISprite's sprite with one from a downloaded atlas, first resetting the sprite, alpha
 * and depth to what they were at the first change. Arrivals after 0.02 s fade out over 0.15 s,
 * swap atlas and sprite, then fade back in with HOTween. Quicker ones swap at once.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class UISpriteProxy : BaseProxy<UIAtlas>
{
    private string spriteName;
    private UIAtlas.Sprite originalAtlasSprite;
    private UISprite uiSprite;
    private int originalDepth;

    public void ChangeAsset(string spriteName, string assetName, int bundleId)
    {
        // The first call captures the starting sprite and depth, which every later call restores.
        if (uiSprite == null)
        {
            uiSprite = GetComponent<UISprite>();
            originalAtlasSprite = uiSprite.sprite;
            originalDepth = uiSprite.depth;
        }

        this.spriteName = spriteName;
        this.assetName = assetName;
        this.bundleId = bundleId;

        StopAllCoroutines();

        // Kills any running alpha tween so it cannot fight the reset below.
        HOTween.Kill(uiSprite);

        uiSprite.sprite = originalAtlasSprite;
        uiSprite.alpha = 1;
        uiSprite.depth = originalDepth;

        // A download needs both names and a bundle id other than -1; otherwise the original sprite
        // stays.
        if (spriteName != null && assetName != null && bundleId != -1)
        {
            StartCoroutine(UpdateAsset(true));
        }
    }

    protected override IEnumerator ProcessAsset(UIAtlas atlas)
    {
        if (gameObject.activeInHierarchy && Time.realtimeSinceStartup - startTime > 0.02f)
        {
            yield return StartCoroutine(HOTween
                .To(uiSprite, 0.15f, "alpha", 0)
                .WaitForCompletion());

            // Depth drops by one below the restored original on each swap.
            uiSprite.depth--;
            uiSprite.atlas = atlas;
            // Strips the last extension, so "icon.png" becomes "icon". The name must contain a
            // dot, since Remove throws on the -1 from LastIndexOf.
            uiSprite.spriteName = spriteName.Remove(spriteName.LastIndexOf("."));

            HOTween.To(uiSprite, 0.15f, "alpha", 1);
        }
        else
        {
            uiSprite.depth--;
            uiSprite.atlas = atlas;
            uiSprite.spriteName = spriteName.Remove(spriteName.LastIndexOf("."));
        }
    }
}
