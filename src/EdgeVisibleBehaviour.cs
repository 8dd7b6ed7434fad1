/*
 * Reports a named border object to the map manager. After Init, it sends the object's x and y
 * position every frame, and visibility changes switch between RestrictMove and UnRestrictMove.
 * Before Init, every callback does nothing.
 */
using UnityEngine;

public class EdgeVisibleBehaviour : MonoBehaviour
{
    private string _borderType;

    private MapManager _mapManagerInstance;

    private Vector2 Position;

    private bool _init;

    public void Init(MapManager mapManagerInstance)
    {
        _mapManagerInstance = mapManagerInstance;
        _borderType = this.gameObject.name;
        _init = true;
    }

    private void Update()
    {
        if (_init)
        {
            Position = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y);
            _mapManagerInstance.SetBordersPosition(_borderType, Position);
        }
    }
    private void OnBecameInvisible()
    {
        if (_init)
        {
            _mapManagerInstance.UnRestrictMove(_borderType);   
        }
    }

    private void OnBecameVisible()
    {
        if (_init)
        {
            _mapManagerInstance.RestrictMove(_borderType);   
        }
    }
}
