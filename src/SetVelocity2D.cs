/*
 * Stores the configured velocity when OnSetVelocty2D runs, then applies it once to the 2D
 * rigidbody on the next physics step.
 */
using UnityEngine;

public class SetVelocity2D : MonoBehaviour 
{
    [SerializeField] private Vector3 velocity;

    private Vector3 setVel = Vector3.zero;

    private void OnSetVelocty2D()
    {
        setVel = velocity;
    }
	
    void FixedUpdate()
    {
        // A zero vector means nothing is pending, so a configured zero velocity is never applied.
        if (setVel.magnitude > 0)
        {
            rigidbody2D.velocity = setVel;
            setVel = Vector3.zero;
        }
    }
}
