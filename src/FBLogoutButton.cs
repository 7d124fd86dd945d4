/*
 * Shows the logout control only while the Facebook SDK reports a login; a click logs out, or
 * forwards the click to the login button when logged out.
 */
using UnityEngine;
using Facebook.Unity;
using UnityEngine.UI;

public class FBLogoutButton : MonoBehaviour {
	MeshRenderer[] displayedMesh;

	// Use this for initialization
	void Awake () {
		// Caches one MeshRenderer per child; UpdateButton indexes this array by the current child
		// count, so children must not be added after Awake.
		displayedMesh = new MeshRenderer[transform.childCount];

		for (int x = 0; x < transform.childCount; x++) {
			displayedMesh [x] = transform.GetChild (x).GetComponent<MeshRenderer> ();
		}
	}

	public void UpdateButton()
	{
		for (int x = 0; x < transform.childCount; x++) {
			displayedMesh[x].enabled = FB.IsLoggedIn;
		}

		GetComponent<BoxCollider2D>().enabled = FB.IsLoggedIn;
	}

	void OnMouseDown()
	{
		_GM.instance.bButtonHitInThisFrame = true;

		if (FB.IsLoggedIn) {
			_GM.instance.optionsMenu.PlayClickSound ();
			_GM.instance.fbManager.Logout ();
		} else {
			_GM.instance.fbManager.fbLoginButton.SendMessage ("OnMouseDown");
		}
	}
	void LateUpdate()
	{
		_GM.instance.bButtonHitInThisFrame = false;
	}
}
