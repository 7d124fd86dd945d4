using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public class OptionsMenu : MonoBehaviour
{
    public float posOn;
    public float posOff;
    private float posDifference;
    public float animationSpeed = 8f; // Speed of the Lerp time swapping

    public ui_control button_ui;
    public GameObject[] Buttons = new GameObject[5];
    public GameObject[] PlayerIcons = new GameObject[3];
    public GameObject[] ActiveButtons;
    public bool bActive = false;


    public float visibility = 0f; // alpha indicator 

    private Vector3 currentPos;
    private MeshRenderer mesh;
    private AudioSource clickSFX;
    private const float minLerpDist = 0.05f;
    public bool lerping = false;




    public void PlayClickSound()
    {
        if (Global.bSoundActive)
            clickSFX.Play();
    }
    
    public void OnMouseDown()
    {
        _GM.instance.bButtonHitInThisFrame = true;
    }

    /// <summary>
    /// The state flips and the slide starts only when the requested state differs, so calls that
    /// change nothing are ignored. A slide still running the other way is stopped first, and the
    /// new one starts from where the panel is.
    /// </summary>
    public void ForceMenuState(bool Visible)
    {
        if (Visible && !bActive)
        {
            bActive = true;  // visible now
            StopCoroutine("SwapPanel");
            StartCoroutine("SwapPanel", Visible);
        }
        else if (!Visible && bActive)
        {
            bActive = false;  // hidden now
            StopCoroutine("SwapPanel");
            StartCoroutine("SwapPanel", Visible);
        }
    }

    /// <summary>
    /// Clicks during a slide are ignored, so two SwapPanel coroutines never run at the same time.
    /// </summary>
    public void SwapMenuState()
    {
        if (lerping)
            return;

        bActive = !bActive;     // visibility
        _GM.instance.bIsInMenu = bActive;
        StartCoroutine("SwapPanel", bActive);
    }

    void Awake()
    {
        clickSFX = GetComponent<AudioSource>();
        mesh = GetComponent<MeshRenderer>();
        ActiveButtons = Buttons;
    }

    // Use this for initialization
    void Start()
    {
         currentPos = transform.position;
        currentPos.y = posOff;
        transform.position = currentPos;

        posDifference = Mathf.Abs(posOn - posOff);

        bActive = false;
        _GM.instance.bIsInMenu = false;

        visibility = 0f;
    }

    /// <summary>
    /// Slides the panel with unscaled time, because it drives fTimeSpeed down to 0 (frozen) as it
    /// opens. Example: halfway open gives dist/posDifference = 0.5, so time speed is 0.5 and alpha
    /// is 0.5.
    /// </summary>
    private IEnumerator SwapPanel(bool toActive)
    {
        lerping = true;
        float dist = (toActive) ? Mathf.Abs(posOn - currentPos.y) : Mathf.Abs(posOff - currentPos.y);
        float targetPos = (toActive) ? posOn : posOff;

        // while not there yet
        while (dist > minLerpDist)
        {
            // Lerp by a fraction each frame eases out, so the loop ends at minLerpDist and then
            // snaps to the target.
            float tmpY = Mathf.Lerp(transform.position.y, targetPos, animationSpeed * Time.unscaledDeltaTime);
            currentPos.y = tmpY;
            transform.position = currentPos;

            dist = Mathf.Abs(targetPos - currentPos.y);
            // timeScale testing as alternative ANIMATION: instead of panels, everything freezes in theater!
            _GM.instance.fTimeSpeed = (toActive) ? dist / posDifference : 1f - dist / posDifference;
            visibility = 1f - _GM.instance.fTimeSpeed;

            Color tmpCol = mesh.material.color;
            tmpCol.a = 1f - _GM.instance.fTimeSpeed;
            mesh.material.color = tmpCol;
            yield return null;
        }
        _GM.instance.fTimeSpeed = (toActive) ? 0f : 1f;
        visibility = 1f - _GM.instance.fTimeSpeed;
        // The final speed is stored, so other code can restore this time scale later.
        _GM.instance.fStoredTimeScale = _GM.instance.fTimeSpeed;
        currentPos.y = targetPos;
        transform.position = currentPos;
        lerping = false;
    }

    // To Football View or backwards
    public void SwapActiveButtons()
    {
        // Once maybe the animation is in progress, NO SWAP!
        if (FB.IsLoggedIn && !(_GM.instance.UserpicManager.BIsLerping))
        {
            if (ActiveButtons == Buttons)
            {
                ActiveButtons = PlayerIcons;
                Imp.UpInversed = true;
            }
            else
            {
                ActiveButtons = Buttons;
                Imp.UpInversed = false;
            }
            // The selection is reset because the old index may not apply to the new button array.
            button_ui.ResetCurrentButton();
        }
    }

    void LateUpdate()
    {
        _GM.instance.bButtonHitInThisFrame = false;
    }
}
