/*
 * Mute toggle: the sound setting is stored in PlayerPrefs as the text True or False, read in Awake
 * and flipped on each click. It pauses or unpauses this object's AudioSource and shows the mesh's
 * own vertex colors when on, a flat passive color when off. The playback position is copied to
 * Global every LateUpdate and restored in Start, so a new instance resumes where the last left
 * off.
 */
using UnityEngine;

public class SoundButton : MonoBehaviour
{
    public Color32 PassiveColor;
    public Color32 DisabledColor;

    private Mesh mesh;
    private Animator anim;
    private Color32[] vcActive;
    private Color32[] vcPassive;
    private Color32[] vcDisabled;

    private AudioSource audioSource;

    /// <summary>
    /// Defaults to sound on when no value is stored, and runs before Start so SoundUpdate sees the
    /// loaded setting.
    /// </summary>
    void Awake()
    {
        // on first, the booleans may be missing and PlayerPrefs returns False.
        Global.bSoundActive = bool.Parse(PlayerPrefs.GetString("Sound", "True"));
    }

    // Use this for initialization
    void Start()
    {
        anim = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();

        // sync sound from previous frame (blur mode)
        audioSource.timeSamples = Global.iMusicTimesamples;

        mesh = GetComponent<MeshFilter>().mesh;
        int vertexCount = mesh.vertices.Length;

        vcActive = mesh.colors32;
        if (vcActive.Length == 0) Debug.LogError("MESH " + name + " HAS NO VERTEX COLORS!");

        vcPassive = new Color32[vertexCount];
        vcDisabled = new Color32[vertexCount];
        for (int i = 0; i < vertexCount; ++i)
        {
            vcPassive[i] = PassiveColor;
            vcDisabled[i] = DisabledColor;
        }

        SoundUpdate();
        ColorUpdate();
    }

    void OnMouseDown()
    {
        _GM.instance.bButtonHitInThisFrame = true;
        _GM.instance.optionsMenu.PlayClickSound();
        anim.SetTrigger("ButtonPressed");
        Global.bSoundActive = !Global.bSoundActive;
        SoundUpdate();
        ColorUpdate();
        PlayerPrefs.SetString("Sound", Global.bSoundActive.ToString());
        PlayerPrefs.Save();
    }

    private void ColorUpdate()
    {
        if (Global.bSoundActive) mesh.colors32 = vcActive;
        else mesh.colors32 = vcPassive;
    }

    private void SoundUpdate()
    {
        // Pausing rather than stopping keeps the playback position for unmuting.
        if (Global.bSoundActive) audioSource.UnPause();
        else audioSource.Pause();
    }

    void LateUpdate()
    {
        _GM.instance.bButtonHitInThisFrame = false;
        Global.iMusicTimesamples = audioSource.timeSamples;
    }
}
