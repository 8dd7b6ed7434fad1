using UnityEngine;

// Use this script to destory your GameObject after a specified delay
public class ResetTimer : MonoBehaviour
{

    public float fTimer;

	// Use this for initialization
	void Start ()
    {
        // A negative timer is flipped, so -2 becomes a 2 second delay.
        if (fTimer < 0)
            fTimer = Mathf.Abs(fTimer);
	}
	
	// Update is called once per frame
	void Update ()
    {
        fTimer -= Time.deltaTime;
        if (fTimer <= 0)
            Destroy(this.gameObject);
	}
}
