/*
 * Polls every frame until SessionManager reports Connected, then runs the imagePrefab proxy's
 * ChangeAssetCoroutine for "Prefab.prefab" and waits for it to finish; DestroyScene removes the
 * whole GameObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BackGroundController : MonoBehaviour
{
    public PrefabProxy imagePrefab;

    void Start()
    {
        StartCoroutine(BackgroundImageCoroutine());
    }

    private IEnumerator BackgroundImageCoroutine()
    {
        while(SessionManager.instance.connectedState != SessionManager.ConnectedState.Connected)
        {
            yield return 0;
        }
        // Nesting through StartCoroutine makes this coroutine end only after the asset change has
        // completed.
        yield return StartCoroutine(imagePrefab.ChangeAssetCoroutine("Prefab.prefab", 7));
    }
    
    void OnDestroy()
    {
    }

    public void DestroyScene()
    {
        Destroy(this.gameObject);
    }
}
