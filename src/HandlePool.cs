/*
 * Returns this object to the shared ObjectPool once its X position passes left of the object named
 * XKillzone, checked every frame.
 */
using UnityEngine;

public class HandlePool : MonoBehaviour 
{
    private ObjectPool objPool;
    private GameObject leftSide;

    private PlayerComponent player;

    void Start () 
    {
        if (!player)
        {
            player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerComponent>();
        }

        if (!leftSide)
        {
            // Found by name once in Start; the position check in Update relies on it.
            leftSide = GameObject.Find("XKillzone");
        }
    }

    void Update ()
    {
        HandleProjectiles();
    }

    private void HandleProjectiles()
    {
        if (!gameObject.activeInHierarchy)
        {
            RepoolProj();
        }

        if(gameObject.transform.position.x < leftSide.transform.position.x)
        {
            RepoolProj();   
        }
    }

    private void RepoolProj()
    {
        gameObject.SetActive(true);
        ObjectPool.instance.PoolItem(gameObject);
    }
    
}
