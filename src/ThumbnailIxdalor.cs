/*
 * On Awake, loads the ixdalor texture from Resources into the sibling sprite component, sets its
 * pixels per meter to 1.4 and rebuilds the sprite.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(tk2dSpriteFromTexture))]
public class ThumbnailIxdalor : MonoBehaviour
{
    [SerializeField]
    private tk2dSpriteFromTexture _image = null;

    private void Awake()
    {
        // Replaces any serialized reference with the sibling component, which RequireComponent
        // ensures is present.
        _image = GetComponent<tk2dSpriteFromTexture>();
        _image.texture = Resources.Load("ixdalor") as Texture;
        _image.spriteCollectionSize.pixelsPerMeter = 1.4f;
        _image.ForceBuild();
    }

    public IEnumerator ChangeThumbnailCoroutine(string url)
    {
        yield return 1;
    }
}
