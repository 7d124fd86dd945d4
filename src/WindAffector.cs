/*
 * Pushes the Rigidbody2D with _GM's current wind force on every physics step during play.
 */
using UnityEngine;


public class WindAffector : MonoBehaviour {
    void FixedUpdate () {
        if(_GM.instance.bIsInGame)
			GetComponent<Rigidbody2D>().AddForce(_GM.instance.v2CurrentWindForce);
    }
}
