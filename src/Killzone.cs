/*
 * When a collider enters this trigger, climbs to the topmost parent transform and destroys that
 * whole root object.
 */
using UnityEngine;

public class Killzone : MonoBehaviour {

	void OnTriggerEnter2D (Collider2D other) {
		Transform mp = other.transform.parent;
		Transform destroyThisGO = other.transform;

		while (null != mp) {
			destroyThisGO = mp;
			mp = mp.parent;
		}
		print ("DESTROYING " + destroyThisGO.gameObject.name);
		Destroy (destroyThisGO.gameObject);
	}

}
