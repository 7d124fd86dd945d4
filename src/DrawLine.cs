/*
 * Redraws a line from this object, raised by verticalOffset, to AttachPos every frame until a bag
 * hit freezes it.
 */
using UnityEngine;
using System.Collections;

public class DrawLine : MonoBehaviour {

	LineRenderer lr;
	public Transform AttachPos;
	public float verticalOffset = 0f;

	// Use this for initialization
	void Start () {
	
		lr = GetComponent<LineRenderer> ();
		StartCoroutine ("LineUpdate");
	}

	IEnumerator LineUpdate()
	{
		while (true) {

			Vector3 tmpPos = transform.position;
			lr.SetPosition (1, AttachPos.position);

			// After a hit, the start point is set once at 1.5 below the object and the coroutine
			// stops.
			if (_GM.instance.bWasHitByBag) {
				tmpPos.y -= 1.5f;
				lr.SetPosition (0, tmpPos);
				break;
			}

			tmpPos.y += verticalOffset;
			lr.SetPosition (0, tmpPos);
				
			yield return null;
		}

	}
}
