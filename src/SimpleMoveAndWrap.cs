/*
 * Scrolls the object left by moveSpeed world units per second on each physics step. When its x
 * passes moveTo's x, it reactivates its direct children and jumps back to wrapFrom at a random
 * height between playfieldBottom and playfieldTop. Awake wraps once, then moves the object a
 * random fraction of the way toward moveTo so that copies start spread out.
 */
using UnityEngine;
using System;

public class SimpleMoveAndWrap : MonoBehaviour
{
    [SerializeField] private GameObject playfieldTop;
    [SerializeField] private GameObject playfieldBottom;

    [SerializeField] private GameObject wrapFrom;
    [SerializeField] private GameObject moveTo;

    [SerializeField] private float moveSpeed = 5f;
	
	private void Awake() 
    {
        Wrap();

        // randomize movement position
        Transform trans = transform;
        trans.position += Vector3.right * UnityEngine.Random.value * (moveTo.transform.position.x - transform.position.x);
	}
	
    private void Wrap()
    {
        Vector3 startPos = wrapFrom.transform.position;
        startPos.y = playfieldBottom.transform.position.y + UnityEngine.Random.value * (playfieldTop.transform.position.y-playfieldBottom.transform.position.y);
        transform.position = startPos;
    }
    
	private void FixedUpdate() 
    {
		transform.position += Vector3.left * moveSpeed * Time.fixedDeltaTime;
        
        Vector3 pos = transform.position;
        if(pos.x < moveTo.transform.position.x)
        {
            // Direct children are reactivated on each wrap, so any that were turned off during the
            // pass show again.
            foreach (Transform t in transform)
            {
                t.gameObject.SetActive(true);
            }
            Wrap();
        }
	}
}
