/*
 * Toggle button for gamepad input, kept in PlayerPrefs and mirrored into
 * Global.bGamepadInputEnabled. Its state shows through mesh vertex colours. Start builds one
 * colour array per state, and a polling coroutine disables the button while no gamepad is present.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ButtonHelper))]
public class GamepadButton : MonoBehaviour
{
    // the button shows its state through the mesh vertex colors:
    // active, passive (toggled off) or disabled (no gamepad present)

    public Color32 PassiveColor;
    public Color32 DisabledColor;

    Animator anim;
    Mesh mesh;
    AudioSource disabledSound;

    Color32[] vcActive;
    Color32[] vcPassive;
    Color32[] vcDisabled;
    bool Active;
    bool Disabled;


    // Use this for initialization
    void Awake()
    {
        // The stored text is what Active.ToString writes, "True" or "False", and it defaults to
        // on.
        Active = bool.Parse(PlayerPrefs.GetString("Gamepad", "True"));
        Global.bGamepadInputEnabled = Active;
    }
    void Start () {
        // assign states

        anim = GetComponent<Animator>();
        mesh = GetComponent<MeshFilter>().mesh;
        disabledSound = GetComponent<AudioSource>();

        var vertexCount = mesh.vertices.Length;
        // The mesh's own colours become the active look, so the editor-authored colours are kept.
        vcActive = mesh.colors32;

        if (vcActive.Length == 0)
        {
            Debug.LogError("MESH " + name + " HAS NO VERTEX COLORS!");
        }

        // Sized by vertex count, because colors32 must match the mesh's vertex count when
        // assigned.
        vcPassive = new Color32[vertexCount];
        vcDisabled = new Color32[vertexCount];
        for (var j=0;j<vertexCount;j++)
        {
            vcPassive[j] = PassiveColor;
            vcDisabled[j] = DisabledColor;
        }
        Disabled = !Imp.bGamepadIsPresent;
        ColorUpdate();

        StartCoroutine("Listen");
    }

    void OnMouseDown()
    {
        _GM.instance.bButtonHitInThisFrame = true;
        if (Disabled)
        {
            // While the disabled sound plays, further presses are ignored, so taps do not stack
            // reactions.
            if (!disabledSound.isPlaying)
            {
                anim.SetTrigger("DisabledReact");
                if (Global.bSoundActive)
                    disabledSound.Play();
            }
            return;
        }

        _GM.instance.optionsMenu.PlayClickSound();

        anim.SetTrigger("ButtonPressed");
        Active = !Active;
        ColorUpdate();
        PlayerPrefs.SetString("Gamepad", Active.ToString());
        PlayerPrefs.Save();
    }

    IEnumerator Listen()
    {
        // coroutine that checks if the button should be enabled or disabled
        // stores internally the value and calls color update if anything changes

        while (true)
        {
            var prevState = Disabled;

            // Polls every 0.2 s of real time, so it keeps working when the time scale is zero.
            Disabled = !Imp.bGamepadIsPresent;

            if (Disabled != prevState)
                ColorUpdate();

            GetComponent<ButtonHelper>().bIsButtonDisabled = Disabled;

            yield return new WaitForSecondsRealtime(0.2f);
        }
    }

    void ColorUpdate()
    {
        // Input is enabled only when a gamepad is present and the toggle is on.
        if (Disabled)
        {
            Global.bGamepadInputEnabled = false;
            mesh.colors32 = vcDisabled;
        }
        else
        {
            if (Active)
            {
                Global.bGamepadInputEnabled = true;
                mesh.colors32 = vcActive;
            }
            else
            {
                Global.bGamepadInputEnabled = false;
                mesh.colors32 = vcPassive;
            }
        }       
    }
    /// <summary>
    /// Runs after every Update, so that frame's scripts can read the button-hit flag before it is
    /// cleared.
    /// </summary>
    private void LateUpdate()
    {
        _GM.instance.bButtonHitInThisFrame = false;      // release button hit flag, the bool has been consumed
    }
}
