/*
 * Reacts to a click on a friend picture by inviting a new friend or challenging the pictured user.
 */
using UnityEngine;
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(FBUserpicInstance))]
public class FBUserpicButton : MonoBehaviour {
	FBUserpicInstance UPic;

	// Use this for initialization
	void Start () {
		UPic = GetComponent<FBUserpicInstance>();
	}

	void OnMouseDown()
	{
		_GM.instance.bButtonHitInThisFrame = true;
		_GM.instance.optionsMenu.PlayClickSound ();
		// A picture without an ID opens an invite; the player's own ID matches neither branch, so
		// that click only plays the sound.
		if (!UPic.bHasID) {
			_GM.instance.fbManager.InviteNewFriend ();
		} else if (Global.sFBCurrentlyLoggedID != UPic.ID) {
			_GM.instance.fbManager.ChallengeFriend (new List<string> (){ UPic.ID });
		}
	}
	void LateUpdate()
	{
		_GM.instance.bButtonHitInThisFrame = false;
	}
}
