/*
 * Animates the options button between passive and active looks and toggles the options menu when
 * clicked. A click, or ShowOptions, changes the menu state and then starts a coroutine. That
 * coroutine eases this button and its play/pause icon toward the matching rotation in unscaled
 * time, while blending vertex colors between a flat passive color and the mesh's own colors
 * captured in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OptionsButton : MonoBehaviour
{
    public Color32 PassiveColor;
    public Color32 DisabledColor;

    public Transform PlayPauseIcon;

    private AudioSource sfx;
    private Mesh mesh;
    private int vertexCount;

    private Color32[] vcActive;
    private Color32[] vcPassive;
    private Color32[] vcDisabled;
    private Color32[] vcTemp;
    /// <summary>
    /// Divisor for the color blend, matching the 45-degree z turn of ActiveRotation when the
    /// passive rotation is upright.
    /// </summary>
    private const float targetAngle = 45f;

    private Quaternion ActiveRotation;
    private Quaternion PassiveRotation;
    private Quaternion PP_ActiveRotation;
    private Quaternion PP_PassiveRotation;

    private IEnumerator UpdateRotationColor(bool toActive)
    {
        Quaternion TargetRotation = toActive ? ActiveRotation : PassiveRotation;
        Quaternion PP_TargetRotation = toActive ? PP_ActiveRotation : PP_PassiveRotation;

        float diffAngle = Quaternion.Angle(transform.rotation, TargetRotation);
        // Slerp by animationSpeed times unscaled delta closes a fixed share of the remaining angle
        // each frame, so the loop ends once within 1 degree and then snaps.
        while (diffAngle > 1)
        {
            // LOOK
            transform.rotation = Quaternion.Slerp(transform.rotation, TargetRotation, _GM.instance.optionsMenu.animationSpeed * Time.unscaledDeltaTime);
            // PLAY/PAUSE
            PlayPauseIcon.transform.rotation = Quaternion.Slerp(PlayPauseIcon.transform.rotation, PP_TargetRotation, _GM.instance.optionsMenu.animationSpeed * Time.unscaledDeltaTime);

            // Blend factor from the remaining angle: opening with 22.5 degrees left gives 0.5;
            // closing starts near 1 and falls toward 0 as the button returns.
            for (int i = 0; i < vertexCount; ++i)
                vcTemp[i] = Color32.Lerp(PassiveColor, vcActive[i], (toActive) ? (1 - diffAngle / targetAngle) : (diffAngle / targetAngle));
            mesh.colors32 = vcTemp;

            diffAngle = Quaternion.Angle(transform.rotation, TargetRotation);
            yield return null;
        }
        transform.rotation = TargetRotation;
        PlayPauseIcon.transform.rotation = PP_TargetRotation;
        // Final colors follow the menu's current state, not toActive.
        mesh.colors32 = (_GM.instance.optionsMenu.bActive) ? vcActive : vcPassive;
    }


    // Use this for initialization
    void Start()
    {
        sfx = GetComponent<AudioSource>();
        mesh = GetComponent<MeshFilter>().mesh;
        vertexCount = mesh.vertices.Length;
        vcActive = mesh.colors32;
        if (vcActive.Length == 0) Debug.LogError("MESH " + name + " HAS NO VERTEX COLORS!");

        vcPassive = new Color32[vertexCount];
        vcDisabled = new Color32[vertexCount];
        vcTemp = new Color32[vertexCount];
        for (int i = 0; i < vertexCount; ++i)
        {
            vcPassive[i] = PassiveColor;
            vcDisabled[i] = DisabledColor;
        }
        ColorUpdate();

        PassiveRotation = transform.rotation;
        ActiveRotation = Quaternion.Euler(0, 0, -45);
        PP_PassiveRotation = PlayPauseIcon.transform.rotation;
        PP_ActiveRotation = Quaternion.Euler(0, 180, 0);
    }


    public void OnMouseDown()
    {
        // Ignored during the tutorial, before the hit flag is set.
        if (_GM.instance.tutorial.bActive)
            return;

        _GM.instance.bButtonHitInThisFrame = true;

        // No click sound while the menu panel is still sliding, when SwapMenuState ignores the
        // click; the coroutine then animates toward the unchanged state.
        if (Global.bSoundActive & !_GM.instance.optionsMenu.lerping)
            sfx.Play();

        _GM.instance.optionsMenu.SwapMenuState();
        StartCoroutine("UpdateRotationColor", _GM.instance.optionsMenu.bActive);
    }

    public void ShowOptions()
    {
        if (!_GM.instance.optionsMenu.bActive)
        {
            _GM.instance.optionsMenu.ForceMenuState(true);
            StartCoroutine("UpdateRotationColor", _GM.instance.optionsMenu.bActive);
        }
    }

    private void ColorUpdate()
    {
        if (_GM.instance.optionsMenu.bActive)
            mesh.colors32 = vcActive;
        else
            mesh.colors32 = vcPassive;
    }

    void LateUpdate()
    {
        _GM.instance.bButtonHitInThisFrame = false;
    }

}
