/*
 * Loads a map asset through the base proxy and places a copy of it under this object, replacing
 * any placeholder default object. It can use a stored position and rotation. ProcessAsset only
 * records the loaded asset, and instantiation follows there when hasToSetPrefab is set, or later
 * when a caller invokes SetPrefab. The overridden DestroyPrefabCoroutine waits two frames before
 * handing off to the base version.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(PrefabInflator))]
public class MapProxy : PrefabProxy
{
    public Vector3 initPosition;
    public Quaternion initRotation;
    private bool hasPositionAndRotation;
    private GameObject objectToSet;
    public GameObject defaultObject;
    public bool hasToSetPrefab = true;

    /// <summary>
    /// Becomes true once ProcessAsset has stored a loaded asset. SetDefaultObject does not affect
    /// it.
    /// </summary>
    public bool DownloadedAsset
    {
        get { return objectToSet != null; }
    }

    public IEnumerator ChangeAssetCoroutine(string assetName, int bundleId, Vector3 position, Quaternion rot)
    {
        initPosition = position;
        initRotation = rot;
        // Set before loading so InstantiatePrefab uses this placement instead of the base
        // ProcessAsset path.
        hasPositionAndRotation = true;
        // The load is started without being awaited; this coroutine then yields on
        // WaitForAssetReady instead.
        StartCoroutine(ChangeAssetCoroutine(assetName, bundleId));
        yield return StartCoroutine(WaitForAssetReady());
    }
    
    public override IEnumerator ChangeAssetCoroutine(string assetName, int bundleId)
    {
        yield return StartCoroutine(base.ChangeAssetCoroutine(assetName, bundleId));

        // Polls once per frame until assetReady turns true. SetDefaultObject also sets it.
        while (!assetReady)
        {
            yield return 0;
        }
    }

    protected override IEnumerator ProcessAsset(GameObject asset)
    {
        objectToSet = asset;

        if (hasToSetPrefab)
        {
            SetPrefab();
        }
        
        yield break;
    }

    public void SetPrefab()
    {
        InstantiatePrefab();
    }

    private void InstantiatePrefab()
    {
        if (defaultObject != null)
        {
            Destroy(defaultObject);
        }

        StopCoroutine("DestroyPrefabCoroutine");
        // The base destroy is started directly here, so it does not pass through the two-frame
        // delay of the override below.
        StartCoroutine(base.DestroyPrefabCoroutine());

        // Without a stored placement, instantiation is left to the base ProcessAsset.
        if (hasPositionAndRotation)
        {
            prefab = Instantiate(objectToSet, initPosition, initRotation) as GameObject;
            inflator.Inflate(prefab);
            prefab.transform.parent = transform;   
        } else {
            StartCoroutine(base.ProcessAsset(objectToSet));    
        }
    }

    public void SetDefaultObject(GameObject defObject)
    {
        if (defaultObject != null)
        {
            Destroy(defaultObject);
        }

        defaultObject = defObject;
        defaultObject.transform.parent = transform;
        // Marks the proxy ready so a waiting ChangeAssetCoroutine loop ends even when no asset was
        // downloaded.
        assetReady = true;
    }

    public override void ResetProxy()
    {
        base.ResetProxy();
    }

    protected override IEnumerator DestroyPrefabCoroutine()
    {
        // Two frames pass before the base destroy runs.
        yield return 0;
        yield return 0;
        StartCoroutine(base.DestroyPrefabCoroutine());
    }

    void OnDestroy()
    {
        // Stepped at once: no coroutine starts on an object that is being destroyed.
        base.DestroyPrefabCoroutine().MoveNext();
    }
}
