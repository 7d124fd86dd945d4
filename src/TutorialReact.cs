/*
 * Completes one tutorial step, chosen by step, either on a click or when Imp.TutorialInputStep
 * reports its input. While the tutorial is unfinished, a coroutine also picks each frame which
 * hint variant to show. The gamepad version wins once a gamepad was used; otherwise the TV or
 * touch version shows.
 */
using UnityEngine;
using System.Collections;

public class TutorialReact : MonoBehaviour {
	// 1 bag pick - 2 ground coin - 3 revive
	public int step;
	public GameObject TouchVersion, TV_Version, Gamepad_Version;
	
	public void OnMouseDown() {
		print("TUTORIAL REACTED "+step);
		if(!_GM.instance.tutorial.stepDone[step]) _GM.instance.tutorial.CompleteStep( step );
		// For step 3, the click is also forwarded to the revive button, so tapping the hint
		// revives as well.
		if(step == 3) _GM.instance.controls.GetComponent<Controls>().Revive.OnMouseDown();
	}
	void Start () {
		print(name+ " TV: "+Global.bAndroidTV+", Gamepad: "+Imp.bGamepadWasActive);
		if(!_GM.instance.tutorial.bTutorialDone) {
			print ("StartCoroutine ListenToReact for "+ name);
			StartCoroutine("ListenToReact");
		}
	}

	IEnumerator ListenToReact () {
		while(true) {
			TouchVersion.SetActive(!Global.bAndroidTV & !Imp.bGamepadWasActive);
			TV_Version.SetActive(Global.bAndroidTV & !Imp.bGamepadWasActive);
			Gamepad_Version.SetActive(Imp.bGamepadWasActive);
			if(_GM.instance.tutorial.bTutorialDone) {
				StopCoroutine("ListenToReact");
				break;
			}
			if(Imp.TutorialInputStep(step)) {
				print(this.name+" Tutorial Input Step TRUE, Imp.ReviveButton: "+Imp.ReviveButton);
				_GM.instance.tutorial.CompleteStep(step);
			}
			yield return null;
		}
	}
}
