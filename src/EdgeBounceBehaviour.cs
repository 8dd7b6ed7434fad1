/*
 * Passes camera visibility of a border object to the map manager, keyed by the object's name.
 * Becoming visible calls BounceMove and leaving view calls NonBounceMove. Both callbacks do
 * nothing until Init has run.
 */
using UnityEngine;

public class EdgeBounceBehaviour : MonoBehaviour
{
    private string _borderType;

    private MapManager _mapManagerInstance;

    private bool _init;

    public void Init(MapManager mapManagerInstance)
    {
        _mapManagerInstance = mapManagerInstance;
        _borderType = this.gameObject.name;
        _init = true;
    }

    private void OnBecameInvisible()
    {
        if (_init)
        {
            _mapManagerInstance.NonBounceMove(_borderType);   
        }
    }

    private void OnBecameVisible()
    {
        if (_init)
        {
            _mapManagerInstance.BounceMove(_borderType);   
        }
    }
}
