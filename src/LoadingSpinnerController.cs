using System;
using UnityEngine;

/// <summary>
/// Component that lives on a prefab of the loading spinner,
/// it is used to manage the state of the spinner.
/// </summary>
public class LoadingSpinnerController : MonoBehaviour
{

    [SerializeField] private Transform spinnerPrefab;
    [SerializeField] private GameObject container;

    //
    // Manager state control
    //
    private void Awake()
    {
        // If the manager refuses registration, this copy is destroyed. Destroy takes effect after
        // the current update loop, so the next line still runs.
        if(!LoadingSpinnerManager.RegisterLoadingSpinnerController(this))
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Setup the container e.g. create the spinner set its parent etc.
    /// </summary>
    public void Init()
    {
        // Each call adds another spinner under the container.
        Transform spinnerInstance = Instantiate(spinnerPrefab) as Transform;
        spinnerInstance.parent = container.transform;
    }

    /// <summary>
    /// This overload takes a callback and is separate from Object.Destroy.
    /// </summary>
    public void Destroy(System.Action destroyCallback)
    {
        Hide(destroyCallback);
    }

    private void Hide(System.Action destroyCallback)
    {
        // A null callback is allowed. The callback runs before the object is destroyed.
        if(destroyCallback != null)
        {
            destroyCallback();
        }

        Destroy(gameObject);
    }
}
