/*
 * Shows tutorial step 4 only on a first launch with an unfinished tutorial. It fires once, more
 * than 5 seconds after the level loads, if the player still hasn't interacted, the options menu is
 * closed and no restart happened.
 */
using UnityEngine;
using System.Collections;

public class TutorialHelperStart : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		if(!Global.bFirstLaunch || _GM.instance.tutorial.bTutorialDone || Global.bRestarted) return;
		StartCoroutine("ListenForStart");

	}

	IEnumerator ListenForStart () {
		print ("Listening for Start...");
		while (true) {
			if(_GM.instance.optionsMenu.bActive== false && (Imp.UserInteracted == false) && (Time.timeSinceLevelLoad > 5f) && !Global.bRestarted) {
				_GM.instance.tutorial.InvokeStep(4);
				print ("... Listening for Start ABORTED.");
				StopCoroutine("ListenForStart");
				break;
			}

			yield return null;
		}
	}
}
