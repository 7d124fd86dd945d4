/*
 * Keeps a Rigidbody2D hovering at a set height above the ground found by a downward raycast, moves
 * it sideways at a smoothly changing velocity and tilts it to match the ground. FixedUpdate sets
 * the vertical part of vDir each physics step and then moves the body by vDir. Setting VDir
 * restarts LerpValues, which eases vDir toward the new value. A change in the ground normal
 * restarts LerpRotation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AddForceScript : MonoBehaviour
{

    public float lerpSpeed;

	private Vector2 vDir;
	public  Vector2 VDir
	{
		get { return vDir; }
		set 
		{
			// Stopping first keeps two lerps from writing vDir at the same time.
			StopCoroutine("LerpValues");
			StartCoroutine("LerpValues", value);
		}
	}

    IEnumerator LerpValues(Vector2 dir)
	{
		float dist = Mathf.Abs(vDir.x - dir.x);

		// Only the x gap ends the loop, because FixedUpdate overwrites y every step.
		while(dist > 0.01f)
		{
			// Each frame covers a fixed share of the remaining gap, so the approach slows near the
			// end. With lerpSpeed 5 and deltaTime 0.02, that share is 10%.
			vDir = Vector2.Lerp(vDir, dir, lerpSpeed * Time.deltaTime);
			dist = Mathf.Abs(vDir.x - dir.x);

			yield return null;
		}
		vDir = dir;
    }

	public float distanceTravelled;
	public float distanceRatio;

	public float fDistanceToSurface = 4;
	private float fCurrentDistance;


    public Vector3 origin;
    private Vector2 oldNormal;

    Quaternion targetRotation;

    public int FramesToRotate = 12;

	Transform _body;
	Rigidbody2D rb;
	void Awake ()
	{
		distanceTravelled = 0;
		origin = transform.position;
		oldNormal = Vector2.up;
		rb = GetComponent<Rigidbody2D>();
    }

    IEnumerator LerpRotation()
    {
        int currentFrame = 0;
        Quaternion initRotation = transform.rotation;
        while(currentFrame <= FramesToRotate)
        {
            // Ratio runs from 0 to 1 inclusive. FramesToRotate 12 gives 13 frames, and the last
            // one lands exactly on targetRotation.
            float ratio = (float) currentFrame / FramesToRotate;
            transform.rotation = Quaternion.Lerp(initRotation, targetRotation, ratio);

            currentFrame++;
            yield return null;
        }
    }
	
	void FixedUpdate () 
	{
        RaycastHit2D hit = Physics2D.Raycast(transform.position, -Vector2.up, 20f, Global.lMask);

        if(hit.collider != null)
        {
            fCurrentDistance = Mathf.Abs(hit.point.y - transform.position.y);
        }
        else fCurrentDistance = fDistanceToSurface;     // no ground in reach: hold the height

        // Dividing by deltaTime makes MovePosition close the whole gap in one step. For example, a
        // target of 4 and a measured 3 gives 1 / 0.02 = 50, and 50 × 0.02 moves the body up 1.
        vDir.y = fDistanceToSurface - fCurrentDistance;
        vDir.y /= Time.deltaTime;

		Debug.DrawRay(transform.position, -Vector2.up * 20f, Color.green);
        Debug.DrawRay(hit.point, hit.normal * 15f, Color.red);

        if (oldNormal != hit.normal)
        {
            StopCoroutine("LerpRotation");
            // Change our rotation
            oldNormal = hit.normal;

            Vector3 normal = hit.normal;
            
            targetRotation = Quaternion.LookRotation(Vector3.forward, normal);
            StartCoroutine("LerpRotation");
        }
        rb.MovePosition(rb.position + vDir * Time.deltaTime);
        
		
		// The sideways offset from the Awake position, scaled by distanceRatio.
		distanceTravelled = (transform.position.x - origin.x) * distanceRatio;
    }
}
