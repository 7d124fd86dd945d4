/*
 * Widens local X scale by Global.ui_ratio once at start.
 */
using UnityEngine;

public class resolution_scale : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Vector3 scale = transform.localScale;
        scale.x *= Global.ui_ratio;
        transform.localScale = scale;
	}
}
