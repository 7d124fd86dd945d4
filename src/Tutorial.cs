/*
 * Runs a four-step tutorial whose progress is kept in PlayerPrefs as bool strings. InvokeStep
 * picks a step, slows game time through the SuspendTime coroutine and marks the tutorial running
 * in Global. CompleteStep saves the step, and ForceStopTutorial resets the step, the fade and the
 * time speed. TutorialListener polls currentStep every frame and shows only the matching step
 * object; it stops once the step is 5, which FinalizeTutorial sets.
 */
using UnityEngine;
using System.Collections;

public class Tutorial : MonoBehaviour {
	public GameObject[] step;
	public GameObject fade;
	/// <summary>
	/// Indexed by step number; Awake loads only slots 1 to 4.
	/// </summary>
	public bool[] stepDone = new bool[5];
	public bool bTutorialDone, bActive;
	public int currentStep;
	public float animationSpeed;
	public Color fadeColor;
	MeshRenderer fadeMesh;
	// Use this for initialization
	void Awake () {
		stepDone[1] = bool.Parse(PlayerPrefs.GetString("TutorialStep1",bool.FalseString));
		stepDone[2] = bool.Parse(PlayerPrefs.GetString("TutorialStep2",bool.FalseString));
		stepDone[3] = bool.Parse(PlayerPrefs.GetString("TutorialStep3",bool.FalseString));
		stepDone[4] = bool.Parse(PlayerPrefs.GetString("TutorialStep4",bool.FalseString));

		bTutorialDone = bool.Parse(PlayerPrefs.GetString("TutorialDone",bool.FalseString));
		currentStep = 0;  
		bActive = false;
		Global.bTutorialRunning = false;
		// Once the tutorial is marked done, the listener never starts, so the step objects are
		// left as they are.
		if(!bTutorialDone) StartCoroutine("TutorialListener");
		fade.SetActive(false);
		fadeMesh = fade.GetComponent<MeshRenderer>();
	}

	public void PauseTutorial(){
		currentStep=0;
		bActive = false;
		fade.SetActive(false);
		// Puts back Unity's default fixed step of 1/60 s that SuspendTime lowered to 0.01 s.
		// Unlike ForceStopTutorial, this leaves Global.bTutorialRunning set.
		Time.fixedDeltaTime = 1f / 60f;
		StopCoroutine("SuspendTime");
		_GM.instance.fTimeSpeed = _GM.instance.fStoredTimeScale;
	}
	
	public bool InvokeStep (int desiredStep) {
		// A step already done returns false, so each step is shown at most once for the saved
		// progress.
		if(stepDone[desiredStep]) return false;
		if(desiredStep < 1 || desiredStep > 4) {
			Debug.LogError("Tutorial ERROR: DESIRED STEP is out of range!");
			return false;
		};
		// Any step already running is stopped first, so its slowdown and fade are undone before
		// the new one starts.
		if(Global.bTutorialRunning) ForceStopTutorial();
		currentStep = desiredStep;
		// Step 3 slows time to about one sixth, steps 1 and 2 to about one third, and step 4
		// leaves the time speed unchanged.
		switch (desiredStep) {
			case 3:
				StartCoroutine("SuspendTime", 0.1666f);
			break;
			case 4:

			break;
			default:
				StartCoroutine("SuspendTime", 0.3333f);
			break;
		};
		
		bActive = true;
		Global.bTutorialRunning = true;
		return true;
	}
	public void CompleteStep (int Step) {
		print("STEP COMPLETED: "+Step);
		stepDone[Step] = true;
		PlayerPrefs.SetString("TutorialStep"+Step,bool.TrueString);
		ForceStopTutorial();
	}

	IEnumerator SuspendTime (float desiredTimeScale) {

		// Does nothing when time already runs slower than the target, so a step never speeds the
		// game up.
		if(_GM.instance.fTimeSpeed < desiredTimeScale) StopCoroutine("SuspendTime");
		else {
			fade.SetActive(true);
			Time.fixedDeltaTime = 0.01f;
			// Saved so ForceStopTutorial and PauseTutorial can put the speed back.
			_GM.instance.fStoredTimeScale = _GM.instance.fTimeSpeed;
			// _GM's Update copies fTimeSpeed into Time.timeScale, so this loop sees each new value
			// one frame later. It ends once the scale is within 0.01 above the target, then snaps
			// to the target.
			while (Time.timeScale-desiredTimeScale > .01f) {
				// Unscaled delta keeps the easing rate independent of the slowdown it causes. For
				// example, with animationSpeed 5 at 60 fps, each frame closes about 8% of the
				// remaining gap.
				float tmpY = Mathf.Lerp(Time.timeScale, desiredTimeScale, animationSpeed*Time.unscaledDeltaTime);
				_GM.instance.fTimeSpeed = tmpY;
				Color tmpCol = fadeMesh.material.color;
				// The fade grows more opaque as time slows: speed 0.33 gives alpha 0.67.
				tmpCol.a = 1-_GM.instance.fTimeSpeed;
				fadeMesh.material.color = tmpCol;
				yield return null;
			}
			_GM.instance.fTimeSpeed = desiredTimeScale;
		}
	}
	public void FinalizeTutorial () {
		bTutorialDone = true;
		PlayerPrefs.SetString("TutorialDone", bool.TrueString);
		// Step 5 makes TutorialListener hide every step and stop.
		currentStep = 5;
		bActive = false;
		fade.SetActive(false);
	}

	public void ForceStopTutorial () {
		currentStep=0;
		bActive = false;
		fade.SetActive(false);
		Time.fixedDeltaTime = 1f / 60f;
		// Stops any slowdown still in progress before restoring the saved speed; otherwise the
		// coroutine would keep easing time down.
		StopCoroutine("SuspendTime");
		_GM.instance.fTimeSpeed = _GM.instance.fStoredTimeScale;
		Global.bTutorialRunning = false;
	}
		

	/// <summary>
	/// Polls every frame instead of reacting to calls, so a step's object shows at most a frame
	/// after currentStep changes. step[0] is never touched.
	/// </summary>
	IEnumerator TutorialListener () {
		while(true) {
			switch (currentStep) {
				case 0:
					step[1].SetActive(false);
					step[2].SetActive(false);
					step[3].SetActive(false);
					step[4].SetActive(false);
					break;
				case 1:
					step[1].SetActive(true);
					step[2].SetActive(false);
					step[3].SetActive(false);
					step[4].SetActive(false);
					break;
				case 2:
					step[1].SetActive(false);
					step[2].SetActive(true);
					step[3].SetActive(false);
					step[4].SetActive(false);
					break;
				case 3:
					step[1].SetActive(false);
					step[2].SetActive(false);
					step[3].SetActive(true);
					step[4].SetActive(false);
					break;
				case 4:
					step[1].SetActive(false);
					step[2].SetActive(false);
					step[3].SetActive(false);
					step[4].SetActive(true);
					break;
				case 5:
					step[1].SetActive(false);
					step[2].SetActive(false);
					step[3].SetActive(false);
					step[4].SetActive(false);
					StopCoroutine("TutorialListener");
					break;
			}
			yield return null;
		}
	}
}
