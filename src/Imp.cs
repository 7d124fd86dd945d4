/*
 * Samples Unity input every frame into static fields that other scripts read. A coroutine rescans
 * joystick names every 0.3 s of real time. Update reads joystick buttons, touch, the stick, the TV
 * remote DPAD axes and the arrow keys, then folds them into direction, menu, revive and
 * leaderboard flags. TutorialInputStep checks those flags against a tutorial step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Imp : MonoBehaviour
{
    public static bool bGamepadIsPresent = false;
    /// <summary>
    /// Update only sets this while it is false, from JB1 to JB9 or a nonzero stick value, so JB0
    /// and the Return key never latch it here.
    /// </summary>
    public static bool bGamepadWasActive = false;
    public static bool TVRemoteDetected = false;
    /// <summary>
    /// While true, OptionsMenuButton is forced false and LeaderboardTV follows DownButton instead
    /// of UpButton, though a connected gamepad's JB1 still sets OptionsMenuButton.
    /// </summary>
    public static bool UpInversed = false;

    // ANALOG INPUT: 
    public static float HorizontalAnalog;

    // TV REMOTE: 
    public static float DPAD_X;
    /// <summary>
    /// The non-raw DPAD values are nonzero only on a frame where the remote axis value changed; the
    /// _RAW fields hold the axis as read.
    /// </summary>
    public static float DPAD_Y;
    public static float DPAD_X_RAW;
    public static float DPAD_Y_RAW;

    // JOYSTICK BUTTONS: 
    public static bool JB0;
    public static bool JB1;
    public static bool JB2;
    public static bool JB3;
    public static bool JB4;
    public static bool JB5;
    public static bool JB6;
    public static bool JB7;
    public static bool JB8;
    public static bool JB9;

    // HID DEVICES: 
    public static bool Tap;
    /// <summary>
    /// Latches true on the first joystick button, tap or arrow-key press; within this class only
    /// Awake resets it.
    /// </summary>
    public static bool UserInteracted;

    // UNIFIED INPUTS: 
    public static bool UpButton;
    public static bool DownButton;
    public static bool LeftButton;
    public static bool RightButton;
    public static bool AnyDPAD;
    public static bool AnyJoystickButton;
    public static bool OptionsMenuButton;
    public static bool ReviveButton;
    public static bool LeaderboardTV;     // UpButton pressed in OptionsMenu


    private float DPADoldX = 0;       // for input X and Y 
    private float DPADoldY = 0;       // Android TV remote


    void Awake()
    {
        StartCoroutine("JoystickScan");
        TVRemoteDetected = false;
        UserInteracted = false;
        UpInversed = false;
    }

    private IEnumerator JoystickScan()
    {
        while (true)
        {
            bGamepadIsPresent = false;
            for (int i = 0; i < Input.GetJoystickNames().Length; ++i)
            {
                if (!string.IsNullOrEmpty(Input.GetJoystickNames()[i]))
                    bGamepadIsPresent = true;
            }
            yield return new WaitForSecondsRealtime(0.3f);
        }
    }


    /// <summary>
    /// Edge detector: returns the axis only when it differs from the value seen on the previous
    /// call, else 0. Holding right gives 1 on the first frame and 0 after; releasing reads 0 and
    /// returns 0 either way.
    /// </summary>
    private float DPAD_X_Pressed()
    {
        float f = Input.GetAxis("TV_DPAD_X");
        if (f == DPADoldX) return 0;
        DPADoldX = f;
        return f;
    }

    private float DPAD_Y_Pressed()
    {
        float f = Input.GetAxis("TV_DPAD_Y");
        if (f == DPADoldY) return 0;
        DPADoldY = f;
        return f;
    }

    void Update()
    {
        // JOYSTICK BUTTONS: 
        // JB0
        JB0 = Input.GetButtonDown("JB0");
        if (Input.GetKeyDown(KeyCode.Return)) JB0 = true;       // duplicate 'A'
        // JB1
        JB1 = Input.GetButtonDown("JB1");
        // JB2
        JB2 = Input.GetButtonDown("JB2");
        // JB3
        JB3 = Input.GetButtonDown("JB3");
        // JB4
        JB4 = Input.GetButtonDown("JB4");
        // JB5
        JB5 = Input.GetButtonDown("JB5");
        // JB6
        JB6 = Input.GetButtonDown("JB6");
        // JB7
        JB7 = Input.GetButtonDown("JB7");
        // JB8
        JB8 = Input.GetButtonDown("JB8");
        // JB9
        JB9 = Input.GetButtonDown("JB9");

        // TOUCH
        if (!_GM.instance.optionsMenu.bActive || (_GM.instance.optionsMenu.bActive & !_GM.instance.bButtonHitInThisFrame))
            Tap = Input.GetMouseButtonDown(0);
        else Tap = false;


        AnyJoystickButton =
            JB0 || JB1 || JB2 || JB3 || JB4 || JB5 || JB6 || JB7 || JB8 || JB9;


        // ANALOG STICK X (and RT - membranes on Nyko 3d controller)
        HorizontalAnalog = Input.GetAxis("Joy_X");

        // TV REMOTE DPAD:
        DPAD_X = DPAD_X_Pressed();
        // Each helper must run once per frame, since it overwrites the stored previous value; a
        // second call in the same frame would return 0.
        DPAD_Y = DPAD_Y_Pressed();

        DPAD_X_RAW = Input.GetAxis("TV_DPAD_X");
        DPAD_Y_RAW = Input.GetAxis("TV_DPAD_Y");

        UpButton    = Input.GetKeyDown(KeyCode.UpArrow);
        DownButton  = Input.GetKeyDown(KeyCode.DownArrow);
        LeftButton  = Input.GetKeyDown(KeyCode.LeftArrow);
        RightButton = Input.GetKeyDown(KeyCode.RightArrow);
        // Computed before the remote axis is merged in below, so AnyDPAD and UserInteracted
        // reflect the arrow keys only.
        AnyDPAD = UpButton || DownButton || LeftButton || RightButton;
        // A remote is assumed when an arrow key press lands in the same frame as the matching DPAD
        // axis edge, e.g. UpButton with DPAD_Y at 1. The == checks bind tighter than the
        // non-short-circuit & and |.
        if (!TVRemoteDetected &&
            (UpButton & DPAD_Y ==  1f |
             DownButton & DPAD_Y == -1 |
             LeftButton & DPAD_X == -1 |
             RightButton & DPAD_X == 1)
            )
        {
            TVRemoteDetected = true;
            Global.bAndroidTV = true;
            _GM.instance.LogText.text += "TV REMOTE INPUT DETECTED!";
        }

        UpButton |= DPAD_Y == 1;
        DownButton |= DPAD_Y == -1;
        LeftButton |= DPAD_X == -1;
        RightButton |= DPAD_X == 1;


        // GAMEPAD DETECTED TO BE USED: 
        if (!bGamepadWasActive)
            bGamepadWasActive = JB1 || JB2 || JB3 || JB4 || JB5 || JB6 || JB7 || JB8 || JB9 || HorizontalAnalog != 0f;

        
        if (!UserInteracted)
            if (AnyJoystickButton || Tap || AnyDPAD)
                UserInteracted = true;


        OptionsMenuButton =
            (UpInversed) ? false : DownButton || Input.GetKeyDown(KeyCode.Menu);

        ReviveButton = UpButton && !(_GM.instance.optionsMenu.bActive);

        LeaderboardTV = ((UpInversed) ? DownButton : UpButton) && _GM.instance.optionsMenu.bActive;



        // With a gamepad connected, JB1 also opens the menu and JB3 revives, whatever UpInversed
        // or the menu state.
        if (bGamepadIsPresent)
        {
            OptionsMenuButton |= JB1;
            ReviveButton |= JB3;
        }
    }


    /// <summary>
    /// Returns true when the input for the given tutorial step arrived this frame. Gamepad use
    /// takes priority over the TV flag; with neither, or a step outside 1 to 4, the result is
    /// false. Step 1 on a gamepad needs the stick at exactly 1 or JB5.
    /// </summary>
    public static bool TutorialInputStep(int referredStep)
    {
        bool NextStep = false;
        switch (referredStep)
        {
            case 1:
                if (bGamepadWasActive) 
                    NextStep = HorizontalAnalog == 1 || JB5;
                else if (Global.bAndroidTV) 
                    NextStep = RightButton;
                break;
            case 2:
                if (bGamepadWasActive) 
                    NextStep = HorizontalAnalog == -1 || JB4;
                else if (Global.bAndroidTV)
                    NextStep = LeftButton;
                break;
            case 3:
                if (bGamepadWasActive) 
                    NextStep = ReviveButton;
                else if (Global.bAndroidTV)
                    NextStep = UpButton;
                break;
            case 4:
                // Step 4 accepts JB0 for both input types, which includes the Return key.
                if (bGamepadWasActive || Global.bAndroidTV)
                    NextStep = JB0;
                break;
        }
        return NextStep;
    }
}
