/*
 * Deactivates this projectile and hands it back to the scene's ObjectPool when it collides with an
 * object tagged tagToHit. The pool is looked up once in Start.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    public string tagToHit;

    private ObjectPool objPool;

    // Use this for initialization
    void Start()
    {
        objPool = FindObjectOfType(typeof(ObjectPool)) as ObjectPool;
        if (tagToHit == null)
            Debug.LogError("--- Needs tag assigned", this);
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.tag == tagToHit)
        {
            gameObject.SetActive(false);
            RepoolProjectile();
        }
    }

    private void RepoolProjectile()
    {
        objPool.PoolItem(this.gameObject);
    }
}
