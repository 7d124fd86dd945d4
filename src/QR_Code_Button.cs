/*
 * Toggles a QR overlay on click. Showing it turns on the fade and QR objects and hides the UI
 * panel; hiding reverses all three.
 */
using UnityEngine;

public class qr_code_button : MonoBehaviour {
	public GameObject Fade, QR;
	public RectTransform uiPanel;
	Animator anim; 

	void Start () {
		anim = GetComponent<Animator>();
	}

	void OnMouseDown () {
		// Set here and cleared in LateUpdate, so _GM sees this button hit only during the frame of
		// the click.
		_GM.instance.bButtonHitInThisFrame = true;
		anim.SetTrigger("ButtonPressed");
		_GM.instance.optionsMenu.PlayClickSound();
		if(QR.activeSelf) QRHide();
		else QRShow();
		_GM.instance.optionsMenu.PlayClickSound();
	}

	public void QRShow () {
		Fade.SetActive(true);
		QR.SetActive(true);
		uiPanel.gameObject.SetActive(false);
	}
	public void QRHide () {
		Fade.SetActive(false);
		QR.SetActive(false);
		uiPanel.gameObject.SetActive(true);
	}
	void LateUpdate () {
		_GM.instance.bButtonHitInThisFrame = false;
	}
}
