/*
 * Moves a gamepad or TV cursor over the options menu's active buttons. Start launches two
 * coroutines: one shows the cursor's mesh and animator once Global.bAndroidTV or
 * Imp.bGamepadWasActive holds, and the other places the cursor on ActiveButtons[currentButton] and
 * tints it every frame. Update presses the current button through OnMouseDown, or steps the index
 * with wraparound past disabled buttons. movedThisFrame is set by a step and cleared in
 * LateUpdate, so only one step happens per frame.
 */
using System.Collections;
using UnityEngine;

public class ui_control : MonoBehaviour
{
    int currentButton;
    bool movedThisFrame;
    Color cRegularColor = new Color32(200, 110, 100, 255);           /// #C86E64
    Color cLeaderboardColor = new Color32(80, 34, 46, 255);         /// #50222E

    AudioSource sfx;
    MeshRenderer mesh;
    Animator animator;
    Material mat;

    // Use this for initialization
    void Start()
    {
        sfx = GetComponent<AudioSource>();
        mesh = GetComponent<MeshRenderer>();
        animator = GetComponent<Animator>();
        mat = GetComponent<MeshRenderer>().material;
        StartCoroutine("ListenToTV");
        StartCoroutine("SyncPosition");
        movedThisFrame = false;
    }

    IEnumerator ListenToTV()
    {
        while (true)
        {
            mesh.enabled = Global.bAndroidTV || Imp.bGamepadWasActive;
            animator.enabled = Global.bAndroidTV || Imp.bGamepadWasActive;
            yield return new WaitForSecondsRealtime(0.1f);
            // Once either flag is true, the polling stops with the mesh left enabled, so the
            // cursor is not hidden again.
            if (Global.bAndroidTV || Imp.bGamepadWasActive)
            {
                StopCoroutine("ListenToTV");
            }
        }
    }

    IEnumerator SyncPosition()
    {
        while (true)
        {
            if (_GM.instance.optionsMenu.ActiveButtons.Length > 0)
            {
                transform.position = _GM.instance.optionsMenu.ActiveButtons[currentButton].transform.position;
            }

            Color c;
            if (_GM.instance.UserpicManager.bLeaderboardExpanded)
                c = Color.white;
            else
                c = cRegularColor;

            // Alpha follows the menu's visibility, so the cursor fades along with the menu.
            c.a = _GM.instance.optionsMenu.visibility;
            mat.color = c;

            yield return null;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Imp.JB0 & _GM.instance.optionsMenu.bActive)
        {
            _GM.instance.optionsMenu.ActiveButtons[currentButton].SendMessage("OnMouseDown");
        }
        if (Imp.LeftButton)
        {
            MoveLeft();
        }
        if (Imp.RightButton)
        {
            MoveRight();
        }
    }

    void MoveRight()
    {
        if (movedThisFrame || _GM.instance.optionsMenu.bActive == false) return;
        currentButton--;
        // Adding the length before the modulo keeps the index non-negative: at index 0 with 4
        // buttons, -1 becomes 3.
        currentButton = (currentButton + _GM.instance.optionsMenu.ActiveButtons.Length) % _GM.instance.optionsMenu.ActiveButtons.Length;
        ButtonHelper skipper = _GM.instance.optionsMenu.ActiveButtons[currentButton].GetComponent<ButtonHelper>();
        if (skipper != null && skipper.bIsButtonDisabled)
        {
            // The nested call is not blocked, because movedThisFrame is set only after this check,
            // so each disabled button is stepped over.
            MoveRight();
        }

        if (Global.bSoundActive)
        {
            sfx.Play();
        }
        movedThisFrame = true;
    }
    void MoveLeft()
    {
        if (movedThisFrame || _GM.instance.optionsMenu.bActive == false) return;
        currentButton++;
        currentButton = currentButton % _GM.instance.optionsMenu.ActiveButtons.Length;
        ButtonHelper skipper = _GM.instance.optionsMenu.ActiveButtons[currentButton].GetComponent<ButtonHelper>();
        if (skipper != null && skipper.bIsButtonDisabled)
        {
            MoveLeft();
        }

        if (Global.bSoundActive)
        {
            sfx.Play();
        }
        movedThisFrame = true;
    }

    public void ResetCurrentButton()
    {
        currentButton = 0;
    }

    void LateUpdate()
    {
        // Cleared after each frame's Update, so the guard in MoveLeft and MoveRight allows one
        // step per frame.
        movedThisFrame = false;
    }
}
