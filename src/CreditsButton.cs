/*
 * Opens the credits scroller on click, with a press animation and a click sound.
 */
using UnityEngine;
using Facebook.Unity;
using UnityEngine.UI;

public class CreditsButton : MonoBehaviour {
	public credits_scroller cs;  
	Animator anim;
	void Start()
	{
		anim = GetComponent<Animator> ();
	}
	void OnMouseDown()
	{
		_GM.instance.bButtonHitInThisFrame = true;
		anim.SetTrigger ("ButtonPressed");
		cs.ShowCredits ();
		_GM.instance.optionsMenu.PlayClickSound ();
	}
	void LateUpdate()
	{
		// Cleared in LateUpdate so the flag set by a click lasts only through the current frame.
		_GM.instance.bButtonHitInThisFrame = false;
	}
}
