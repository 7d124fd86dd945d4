/*
 * Restarts the game on click once Global.bLockedRestartOrExit is false. A click sets that lock for
 * 0.33 s of realtime, and WaitForRestart polls it every frame. WaitTimeout logs a timeout note and
 * clears it after 2 s.
 */
using UnityEngine;
using System.Collections;

public class RestartButtonScript : MonoBehaviour {

    private Animator anim;

	void Start () 
	{
        anim = GetComponent<Animator> ();
    }

	IEnumerator WaitForRestart()
	{
		StartCoroutine ("WaitTimeout", 2f);
		while (Global.bLockedRestartOrExit)
			yield return null;
		_GM.instance.Restart ();
	}

    IEnumerator WaitTimeout(float time)
    {
        yield return new WaitForSecondsRealtime(time);
		_GM.instance.LogText.text += "TIMEOUT saving your score, check the Internet connection\n";
        Global.bLockedRestartOrExit = false;
    }

    IEnumerator WaitForAnimation()
    {
        Global.bLockedRestartOrExit = true;
        yield return new WaitForSecondsRealtime(0.33f);
        Global.bLockedRestartOrExit = false;
    }

    public void OnMouseDown()
    {
        _GM.instance.bButtonHitInThisFrame = true;
        // Clicks while locked are ignored, but still count as a button hit for this frame.
        if (Global.bLockedRestartOrExit)
            return;
        anim.SetTrigger("ButtonPressed");
        _GM.instance.optionsMenu.PlayClickSound();
        StartCoroutine(WaitForAnimation());
        StartCoroutine(WaitForRestart());
    }

    void LateUpdate()
    {
        _GM.instance.bButtonHitInThisFrame = false;
    }
}
