using UnityEngine;

public class QR_code_hide : MonoBehaviour {

    public qr_code_button qr;
    
	/// <summary>
	/// The button flag is set so this tap is not also read as gameplay input.
	/// </summary>
	void OnMouseDown()
    {
        qr.QRHide();
        _GM.instance.bButtonHitInThisFrame = true;
    }

    void LateUpdate()
    {
        _GM.instance.bButtonHitInThisFrame = false;
    }
}
