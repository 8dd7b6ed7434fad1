/*
 * Swaps the texture shown by a renderer's first material, taking it from Resources when available
 * and otherwise from the base proxy's UpdateAsset. The material found at Awake serves as the
 * template: each new texture goes on a copy of it, and SetOriginalAsset restores it. When a
 * texture arrives more than 0.05 s after startTime on an active object, the new material fades in
 * over the old one for half a second.
 */
using UnityEngine;
using System.Collections;

public class SpriteProxy : BaseProxy<Texture>
{
    private Material originalMaterial;
    public string ShaderTextureName = "_CardTex";
    private float fadeDuration = 0.5f;
    private float fadeRemaining;
    private Coroutine updateOperation;

    private void Awake()
    {
        // Captured once; every later swap copies or restores this instance.
        originalMaterial = renderer.materials[0];
    }

    public void ChangeAsset(string assetName, int bundleId)
    {
        this.assetName = assetName;
        this.bundleId = bundleId;

        if (updateOperation != null)
        {
            // Stops this component's coroutines so an older load or fade cannot overwrite the
            // newer request.
            StopAllCoroutines();
            updateOperation = null;
        }

        int dotIndex = string.IsNullOrEmpty(assetName) ? -1 : assetName.LastIndexOf('.');

        if (dotIndex >= 0)
        {
            string trimmedAssetName = assetName.Remove(dotIndex);
            Texture localTexture = Resources.Load(trimmedAssetName) as Texture;

            if (localTexture != null)
            {
                updateOperation = StartCoroutine(ProcessAsset(localTexture));
                return;
            }
        }

        // The original material is shown while a remote texture loads. With an empty name, the
        // original simply stays.
        SetOriginalAsset();

        if (!string.IsNullOrEmpty(assetName))
        {
            updateOperation = StartCoroutine(UpdateAsset(true));
        }
    }

    public void SetOriginalAsset()
    {
        originalMaterial.color = Color.white;

        // Copies the current tiling and offset onto the original, so restoring it keeps the same
        // texture placement.
        originalMaterial.SetTextureOffset(
            ShaderTextureName,
            renderer.materials[0].GetTextureOffset(ShaderTextureName));
        originalMaterial.SetTextureScale(
            ShaderTextureName,
            renderer.materials[0].GetTextureScale(ShaderTextureName));

        renderer.materials = new Material[] { originalMaterial };
    }
    
    protected override IEnumerator ProcessAsset(Texture tex)
    {
        Material mat = new Material(originalMaterial);
        mat.SetTexture(ShaderTextureName, tex);

        // Fading needs an active object, since coroutines cannot run otherwise. Loads finishing
        // within 0.05 s of startTime skip the fade.
        if (gameObject.activeInHierarchy && Time.realtimeSinceStartup - startTime > 0.05f)
        {
            // A copy of the original stays underneath while mat, as the second material, fades in
            // on top.
            renderer.materials = new Material[] { new Material(originalMaterial), mat };
           
            yield return StartCoroutine(DoFade());
        }
        else
        {
            renderer.materials = new Material[] { mat };
        }
    }
    
    private IEnumerator DoFade()
    {
        Material m0 = renderer.materials[0];
        Material m1 = renderer.materials[1];
        Color c = m1.color;

        fadeRemaining = fadeDuration;
		
        while (fadeRemaining > 0)
        {
			// Alpha rises from 0 toward 1. For example, with a 0.5 s duration and 0.1 s remaining,
			// alpha is 0.8.
			c.a = 1.0f - fadeRemaining / fadeDuration;
			m1.color = c;

            yield return 0;

            fadeRemaining -= Time.deltaTime;
        }

		// The loop exits with fadeRemaining at or below zero, so alpha is set to exactly 1.
		c.a = 1.0f;
		m1.color = c;

        // Carries the underlying material's tiling and offset onto the new one before it becomes
        // the only material.
        m1.SetTextureScale(ShaderTextureName, m0.GetTextureScale(ShaderTextureName));
        m1.SetTextureOffset(ShaderTextureName, m0.GetTextureOffset(ShaderTextureName));

        renderer.materials = new Material[] { m1 };
    }
}
