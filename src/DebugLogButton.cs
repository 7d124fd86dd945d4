/*
 * Toggles the shared on-screen log text on click, flagging the click for the current frame only.
 */
using UnityEngine;
using Facebook.Unity;
using UnityEngine.UI;

public class DebugLogButton : MonoBehaviour
{

	void OnMouseDown()
	{
		_GM.instance.bButtonHitInThisFrame = true;
		_GM.instance.LogText.enabled = !_GM.instance.LogText.IsActive ();
	}
	void LateUpdate()
	{
		_GM.instance.bButtonHitInThisFrame = false;
	}

}
