using UnityEngine;

public class Mover : MonoBehaviour {

	public Vector2 speed = new Vector2(-5f, 0f);

	// Update is called once per frame
	void Update () {
		// Speed is in units per second and is scaled by frame time, so movement does not depend on
		// frame rate.
		transform.Translate (speed.x * Time.deltaTime, 0, 0);
	}
}
