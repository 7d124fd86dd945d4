/*
 * Reads player input each frame and turns it into game actions: toggling the options menu and
 * leaderboard, starting or restarting a round, reviving, and pushing every bag rigidbody held by
 * _GM.instance. Update checks inputs in a fixed priority order, and most branches return once they
 * act, so one frame usually triggers a single action; the analog-stick force and the accelerometer
 * force are the exception and can both apply in one frame. Restart and quit run as coroutines that
 * poll Global.bLockedRestartOrExit and only go ahead once it is cleared, either by the
 * score-saving code or by WaitTimeout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using System.Runtime.InteropServices;
[RequireComponent(typeof(AudioSource))]
public class Controls : MonoBehaviour
{
    public float minForce = 0.5f;
    /// <summary>
    /// Impulse per unit of amplitude: ApplyImpulse multiplies it by the tap or bumper amplitude,
    /// and the accelerometer path scales it by tilt, forceMult and frame time.
    /// </summary>
    public Vector2 force2add;
    /// <summary>
    /// Direction of the continuous force that ApplyConstantForce applies for the D-pad and the
    /// analog stick.
    /// </summary>
    public Vector2 constantForce2add;
    public float forceMult = 1000f;
    /// <summary>
    /// Seconds each spawned tap particle effect lives before Destroy removes it.
    /// </summary>
    public float tapDestroyTime = 0.5f;
    public GameObject tapEffect;
    public LeaderboardButton leaderboardButton;

    public ResetPileButton Revive;
    public AddRevives GetRevives;

    AudioSource clickSFX;
    /// <summary>
    /// Pitch of the AudioSource at Start; each tap pitch is computed from this value, so repeated
    /// taps don't drift the pitch.
    /// </summary>
    float basePitch;

    bool recordingVideo;

    const string baseFolderName = @"E:\_Unity_capture_";
    /// <summary>
    /// Set by SetupCurrentFolder and used as the directory for the captured frames.
    /// </summary>
    string folderName;

    /// <summary>
    /// Starts a 2-second WaitTimeout alongside, then polls the lock once per frame and restarts as
    /// soon as it clears, whether that comes from a finished save or from the timeout.
    /// </summary>
    IEnumerator WaitForRestart()
    {
        StartCoroutine("WaitTimeout", 2.0f);
        while (Global.bLockedRestartOrExit)
        {
            yield return null;
        }
        _GM.instance.Restart();
    }

    IEnumerator WaitForQuit()
    {
        StartCoroutine("WaitTimeout", 5.0f);
        while (Global.bLockedRestartOrExit)
        {
            yield return null;
        }
        Application.Quit();
    }

    /// <summary>
    /// Realtime waits keep this running while Time.timeScale is 0. The lock is cleared 3 s after
    /// the timeout note, so a restart waits at most about 2+3 = 5 s and a quit about 5+3 = 8 s.
    /// </summary>
    IEnumerator WaitTimeout(float time)
    {
        yield return new WaitForSecondsRealtime(time);
        _GM.instance.LogText.text += "TIMEOUT saving your score, check the Internet connection\n";
        yield return new WaitForSecondsRealtime(3.0f);
        Global.bLockedRestartOrExit = false;
    }

    void SetupCurrentFolder(string type)
    {
        // One folder per day and capture type; it is created only if it isn't there yet.
        folderName = baseFolderName + "\\" + DateTime.Today.ToString("yy-MM-dd") + "_" + type;
        if (!Directory.Exists(folderName))
        {
            Directory.CreateDirectory(folderName);
        }
    }

    void Start ()
    {
        clickSFX = GetComponent<AudioSource>();
        basePitch = clickSFX.pitch;
    }

    private void Update()
    {
        if (recordingVideo)
        {
            //PNGs
            string filename = folderName + "\\unity_capture_" + Time.frameCount.ToString("000000") + ".png";
            Application.CaptureScreenshot(filename);
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // No return here, so the rest of this frame's input is still processed after the quit
            // has started.
            ExitApp();
        }   


        // While the options menu is open, a tap goes only to the options button handler and
        // nothing else runs this frame.
        if (Imp.Tap && _GM.instance.optionsMenu.bActive)
        {
            _GM.instance.optionsButton.OnMouseDown();
            return;
        }

        if (Imp.LeaderboardTV)
        {
            leaderboardButton.OnMouseDown();
            return;
        }

        

        // ---------- NOT GAMEPLAY INPUT --------------
        if ((Imp.JB0 && Global.bGamepadInputEnabled) || (Imp.Tap && !_GM.instance.bButtonHitInThisFrame))
        {
            // START GAME, RESTART GAME
            if (!_GM.instance.bIsInGame && !_GM.instance.bGameLost)
            {
                // Before a round, the gamepad confirm button or a tap that no UI button took
                // starts the game.
                _GM.instance.StartGame();
                return;
            }
            else if (_GM.instance.bGameLost && !_GM.instance.optionsMenu.bActive)
            {
                // The sync comes before the coroutine for the same reason as in ExitApp; an open
                // options menu suppresses this restart.
                _GM.instance.SyncHighscore();
                StartCoroutine("WaitForRestart");
                return;
            }
        }

        if (Imp.OptionsMenuButton)
        {
            _GM.instance.optionsButton.OnMouseDown();
            return;
        }

        if (Imp.ReviveButton)
        {
            Revive.OnMouseDown();
            GetRevives.OnInputPress();
            return;
        }

        // All input below moves bags, so it is handled only during a round.
        if (!_GM.instance.bIsInGame)
        {
            return;
        }

        // -------- BAGS MOVEMENT CONTROLS --------

        if (Imp.DPAD_X_RAW != 0.0f)
        {
            // The D-pad takes priority over the bumpers, taps and the stick; its raw axis is
            // scaled by 3 into the constant force.
            ApplyConstantForce(Imp.DPAD_X_RAW * 3.0f);
            return;
        }
        
        else if (Imp.JB4 && Global.bGamepadInputEnabled && !_GM.instance.bIsInMenu)
        {
            // Bumpers give a fixed impulse of amplitude 1, the same as a tap one third of the
            // screen width from the centre (0.333 × 3 = 1).
            ApplyImpulse(-1.0f);
            return;
        }
        else if (Imp.JB5 && Global.bGamepadInputEnabled && !_GM.instance.bIsInMenu)
        {
            ApplyImpulse( 1.0f);
            return;
        }
        else if (Imp.Tap && !_GM.instance.bButtonHitInThisFrame && !Global.bTutorialRunning && !_GM.instance.bIsReviving)
        {
            
            // Screen.width / 2f    ..where the left region is negative and the right region is positive
            float localTouch = Screen.width / 2f;

            // Maps the tap x position to -0.5 at the left edge, 0 at the centre and 0.5 at the
            // right edge, whatever the resolution.
            float tapValue = (Input.mousePosition.x - localTouch) / Screen.width;
            
            // give sound some it's variability
            if (Global.bSoundActive)
            {
                // The pitch runs from basePitch at the left edge to basePitch+0.5 at the right; a
                // centre tap plays at basePitch+0.25.
                clickSFX.pitch = basePitch + 0.25f + tapValue * 0.5f;
                clickSFX.Play();
            }

            // The range is now -1.5 to 1.5, and this value sets the impulse, the effect color and
            // the effect size.
            tapValue *= 3.0f;

            // Depth 2 places the effect two units in front of the camera; parenting it to the
            // camera keeps it at that screen spot while the camera moves.
            Vector3 clickPos = new Vector3(Input.mousePosition.x,Input.mousePosition.y, 2f);
            Vector3 clickPosInWorld = Camera.main.ScreenToWorldPoint(clickPos);

            GameObject wow = Instantiate(tapEffect, clickPosInWorld, Quaternion.identity, Camera.main.transform);
            
            // Taps on the left half get red, and taps on the right half, including the exact
            // centre, get blue.
            if (tapValue < 0)
            {
                wow.GetComponent<ParticleSystem>().startColor = new Color(0.85f, 0.1f, 0.25f);     // red
            }
            else
            {
                wow.GetComponent<ParticleSystem>().startColor = new Color(0.25f, 0f, 1f);     // blue
            }
            
            // size depend on tap intensity;
            wow.GetComponent<ParticleSystem>().startSize *= Mathf.Abs(tapValue * 0.5f * Global.ui_ratio) + 0.3f;
            
            // destroy after some time
            Destroy(wow, tapDestroyTime);
            
            // The particle size was scaled by |tapValue·0.5·ui_ratio|+0.3, so a centre tap keeps
            // 0.3 of the base size; the same signed amplitude now drives the impulse.
            ApplyImpulse(tapValue);
            return;

        }

        else if (!_GM.instance.bIsReviving && Global.bGamepadInputEnabled)
        {
            // Reached only when no higher-priority input acted; there is no return, so the
            // accelerometer force below can add to this in the same frame.
            ApplyConstantForce(Imp.HorizontalAnalog * 2.0f);
        }
        if(!_GM.instance.bIsReviving && Global.bAccelerometerInputEnabled)
        {
            // Tilt under 0.1 is a dead zone; multiplying by deltaTime makes the push per second
            // independent of the frame rate.
            if( Mathf.Abs( Input.acceleration.x ) > 0.1f )
            {
                for (int i = 0; i < _GM.instance.bags.Length; i++)
                {
                    _GM.instance.bagsRB[i].AddForce(force2add * Input.acceleration.x * forceMult * Time.deltaTime);
                }
            }
        }
    }

    /// <summary>
    /// Applies one impulse to each non-null bag rigidbody; it indexes bagsRB by bags.Length, so it
    /// expects bagsRB to be at least as long as bags.
    /// </summary>
    void ApplyImpulse(float amp)
    {
        for (int i = 0; i < _GM.instance.bags.Length; i++)
        {
            if (_GM.instance.bagsRB[i] != null)
            {
                _GM.instance.bagsRB[i].AddForce(force2add * amp, ForceMode2D.Impulse);
            }
        }
    }

    /// <summary>
    /// ForceMode2D.Force acts over the physics step, so this must be called every frame while the
    /// input is held.
    /// </summary>
    void ApplyConstantForce(float amp)
    {
        for (int i = 0; i < _GM.instance.bags.Length; i++)
        {
            if (_GM.instance.bagsRB[i] != null)
            {
                _GM.instance.bagsRB[i].AddForce(constantForce2add * amp, ForceMode2D.Force);
            }
        }
    }

	/// <summary>
	/// Also reached from the Escape key. The quit then waits for the score lock or the timeout. The
	/// sync comes first, as for a restart, so that the lock it sets is in place for WaitForQuit.
	/// </summary>
	public void ExitApp()
	{
        _GM.instance.LogText.text += " ============== EXITING =============== \n";
		_GM.instance.SyncHighscore();
		StartCoroutine( "WaitForQuit" );
	}

}
