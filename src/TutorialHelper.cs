/*
 * Watches the scene each frame to trigger tutorial steps. For each unfinished step from 1 to 3,
 * Start launches one coroutine, named by appending the step number. Each coroutine acts once its
 * condition holds, then ends.
 */
using UnityEngine;
using System.Collections;

public class TutorialHelper : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		print("Tutorial Helper START hit at "+this.name);
		if(_GM.instance.tutorial.bTutorialDone) {
			print("Tutorial is completed.");
		}
		else {
			// The loop bound stops at 3, so step 4 is never listened for here.
			for (int i = 1; i < 4; i++) {
				if(!_GM.instance.tutorial.stepDone[i]) StartCoroutine("ListenForStep"+i);
			}
		}
	}

	IEnumerator ListenForStep1 () {
		while(true) {
			if(_GM.instance.optionsMenu.bActive== false) {
				// Fires when this object is more than 4 units left of the cart and the options
				// menu is closed. Step 2 mirrors this to the right.
				if(transform.position.x-_GM.instance.CartRef.position.x<-4) {
					_GM.instance.tutorial.InvokeStep(1);
					StopCoroutine("ListenForStep1");
					break;
				}
			}
			
			yield return null;
		}
	}
	IEnumerator ListenForStep2 () {
		while(true) {
			if(_GM.instance.optionsMenu.bActive== false) {
				if(transform.position.x-_GM.instance.CartRef.position.x>4) {
					_GM.instance.tutorial.InvokeStep(2);
					StopCoroutine("ListenForStep2");
					break;
				}
			}
			yield return null;
		}
	}
	IEnumerator ListenForStep3 () {
		print("Listening for Step 3...");
		while(true) {
			// Step 3 is completed without being shown once the player is in game,
			// Global.iRevivesUsed is zero and more than two restarts have happened.
			if(_GM.instance.bIsInGame && (Global.iRevivesUsed == 0) && Global.iRestartsCounter > 2) {
				_GM.instance.tutorial.CompleteStep(3);
				StopCoroutine("ListenForStep3");
				break;
			}
			if(transform.position.y < 58 & _GM.instance.optionsMenu.bActive== false) {
				print ("invoking step 3, no menu active AND Y < 58f");
				_GM.instance.tutorial.InvokeStep(3);
				StopCoroutine("ListenForStep3");
				break;
			}

			yield return null;
		}
	}
}
