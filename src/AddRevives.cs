/*
 * Shows a button that plays a rewarded ad in exchange for an extra revive. Start caches components
 * and the material's four active colours. ListenTheIcon then polls every 0.1 s, showing the button
 * only when no revives are held and none were used this session. It also recolours the button when
 * internet availability changes. A press opens the options and shows the ad after a delay.
 * HandleAdResult grants and saves a revive when the ad finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(Collider2D))]
public class AddRevives : MonoBehaviour 
{
    public ParticleSystem FeatherAddFX;

	MeshRenderer mesh;
    BoxCollider2D col;
	Material mat;
    Animator anim;

	bool Disabled;
	bool Active;

	/// <summary>
	/// Filled from the material in Start. Both arrays use the order BG1, BG2, FG1, FG2, matching
	/// ColorUpdate.
	/// </summary>
	Color[] vcActive = new Color[4];
	public Color[] vcDisabled = new Color[4];

    void Start()
    {
        mesh = GetComponent<MeshRenderer>();
        col = GetComponent<BoxCollider2D>();
        // Reading .material gives this renderer its own material copy, so recolouring affects only
        // this button.
        mat = GetComponent<MeshRenderer>().material;
        anim = GetComponent<Animator>();

        vcActive[0] = mat.GetColor("_BG_Color1");
		vcActive[1] = mat.GetColor("_BG_Color2");
		vcActive[2] = mat.GetColor("_FG_Color1");
		vcActive[3] = mat.GetColor("_FG_Color2");

        // Set before ColorUpdate so the first colours match the connection state.
        Disabled = !Global.bInternet;
        ColorUpdate();

        StartCoroutine("ListenTheIcon");
    }

    IEnumerator ListenTheIcon()
    {
        while(true)
        {
            Active = (Global.iReviveCount == 0) && (_GM.instance.RevivesUsedPerSession == 0);

			bool prevState = Disabled;
			Disabled = !Global.bInternet;

			// Recolours only on a change in connection, not on every poll.
			if(Disabled != prevState)
			{
				ColorUpdate();
			}

            mesh.enabled = Active;
            col.enabled = Active;

            // Realtime waits keep polling while Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(0.1f);
        }
    }

    void ColorUpdate()
    {
		if(Disabled)
		{
			mat.SetColor("_BG_Color1",vcDisabled[0]);
            mat.SetColor("_BG_Color2",vcDisabled[1]);
            mat.SetColor("_FG_Color1",vcDisabled[2]);
            mat.SetColor("_FG_Color2",vcDisabled[3]);
		}else
		{
			mat.SetColor("_BG_Color1",vcActive[0]);
            mat.SetColor("_BG_Color2",vcActive[1]);
            mat.SetColor("_FG_Color1",vcActive[2]);
            mat.SetColor("_FG_Color2",vcActive[3]);
		}
    }
 
    void OnMouseDown()
    {
        // Presses are ignored while the tutorial runs.
        if(_GM.instance.tutorial.bActive)
        {
            return;
        }
        // Tells other code this frame's click hit a button. LateUpdate clears it.
        _GM.instance.bButtonHitInThisFrame = true;
        
        if(Disabled)
        {
            // Without internet the press only plays a rejection animation; no ad is requested.
            anim.SetTrigger("DisabledButtonPressed");
        }else
        {
            _GM.instance.optionsMenu.PlayClickSound();

            anim.SetTrigger("ButtonPressed");
            // DEBUGGING
            _GM.instance.LogText.text = "ADS " + Advertisement.version.ToString() + " : " + Advertisement.isInitialized.ToString() + " Ready: " + Advertisement.IsReady().ToString() + " Status: " + Advertisement.GetPlacementState("rewardedVideo").ToString() + "\n";

            _GM.instance.optionsButton.ShowOptions();
            StartCoroutine("ShowAd",0.3f);
        }
    }

    IEnumerator ShowAd(float time)
    {
        yield return new WaitForSecondsRealtime(time);
        Advertisement.Show("rewardedVideo", new ShowOptions() {resultCallback = HandleAdResult});
    }

    public void OnInputPress()
    {
        // Forwards input only while the button is visible.
        if (Active)
            OnMouseDown();
    }

    private void HandleAdResult(ShowResult result)
    {
        switch (result)
        {
            // Only a finished ad grants a revive. The count is saved under "Revives" so it
            // survives restarts.
            case ShowResult.Finished:
                FeatherAddFX.Play();
                 _GM.instance.LogText.text += "Player gains +1 REVIVE\n";
                 Global.iReviveCount++;
                PlayerPrefs.SetInt("Revives",Global.iReviveCount);
                PlayerPrefs.Save();
                break;
            case ShowResult.Skipped:
                _GM.instance.LogText.text += "Player SKIPPED AD\n";
                break;
            case ShowResult.Failed:
                _GM.instance.LogText.text += "No ADS shown, probably Internet connection failed\n";
                _GM.instance.LogText.text += "ADS initialized: " + Advertisement.isInitialized.ToString() + " Ready: " + Advertisement.IsReady().ToString() + " Supported: " + Advertisement.isSupported.ToString() + " Ver: " + Advertisement.version.ToString() + "\n";
                break;
        }
    }

    void LateUpdate()
    {
        // LateUpdate runs after every Update, so the flag holds for the rest of the frame.
        _GM.instance.bButtonHitInThisFrame = false;
    }
}
