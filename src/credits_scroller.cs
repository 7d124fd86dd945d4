/*
 * Moves the object up by scrollSpeed each frame until it is scrollHeight above its start, then
 * snaps it back. ShowCredits ignores calls while a scroll is running.
 */
using UnityEngine;
using System.Collections;

public class credits_scroller : MonoBehaviour {
	public float scrollHeight = 150, scrollSpeed = 0.07f;
	Vector3 initPos;
	bool active;
	// Use this for initialization
	void Start () {
		initPos = transform.position;
		active = false;
	}

	public void ShowCredits () {
		if(active == false) {
			active = true;
			StartCoroutine("Scroll");
		}
	}
	IEnumerator Scroll () {
		while (transform.position.y - initPos.y < scrollHeight ) {
			transform.Translate(0, scrollSpeed, 0);
			yield return null;
		}
		transform.position = initPos;
		active = false;
	}
}
