using UnityEngine;
using System.Collections;
using Facebook.Unity;
using UnityEngine.UI;

[RequireComponent(typeof(ButtonHelper))]
public class FacebookButton : MonoBehaviour {

    Animator anim;                                      // used when we press the button, or when we can't press the button

    Material mat;                                       // current material (colours reside here)
    Color[] vcActive = new Color[4];                   // stores the active material colours
    public Color[] vcDisabled = new Color[4];           // assigned in the editor, stores the disabled material colours since they are reoccuring
    bool Disabled;                                      // am I in disabled state?

    // Use this for initialization
    void Start () {
        
        anim = GetComponent<Animator>();
        mat = GetComponent<MeshRenderer>().material;

        vcActive[0] = mat.GetColor("_BG_Color1");
        vcActive[1] = mat.GetColor("_BG_Color2");
        vcActive[2] = mat.GetColor("_FG_Color1");
        vcActive[3] = mat.GetColor("_FG_Color2");

        // The button is disabled whenever there is no internet, and the colours stored above are
        // the active ones.
        Disabled = !Global.bInternet;
        ColorUpdate();

        StartCoroutine("Listen");
    }
    void OnMouseDown()
    {
        _GM.instance.bButtonHitInThisFrame = true;

        if (Disabled)
        {
            anim.SetTrigger("DisabledButtonPressed");
        }
        else
        {
            _GM.instance.optionsMenu.PlayClickSound();
            anim.SetTrigger("ButtonPressed");
            _GM.instance.fbManager.Login();
        }
    }

    IEnumerator Listen()
    {
        // coroutine that checks if the button should be enabled or disabled
        // stores internally the value and calls color update if anything changes

        while (true)
        {
            var prevState = Disabled;
      
            Disabled = (!Global.bInternet);

            if (Disabled != prevState)
            {
                ColorUpdate();
            }

            // Set on every poll, so ButtonHelper sees the current state within 0.2 s even when the
            // colours did not change.
            GetComponent<ButtonHelper>().bIsButtonDisabled = Disabled;

            // Realtime waiting keeps the polling going while timeScale is 0.
            yield return new WaitForSecondsRealtime(0.2f);
        }
    }
    void ColorUpdate()
    {
        // updates the button colors

        if (Disabled)
        {
            mat.SetColor("_BG_Color1", vcDisabled[0]);
            mat.SetColor("_BG_Color2", vcDisabled[1]);
            mat.SetColor("_FG_Color1", vcDisabled[2]);
            mat.SetColor("_FG_Color2", vcDisabled[3]);
        }
        else
        {
            mat.SetColor("_BG_Color1", vcActive[0]);
            mat.SetColor("_BG_Color2", vcActive[1]);
            mat.SetColor("_FG_Color1", vcActive[2]);
            mat.SetColor("_FG_Color2", vcActive[3]);
        }
    }

    public void UpdateButton()
    {
        // The button hides and stops taking taps once logged in, and it is only shown again when
        // this is called after a logout.
        GetComponent<MeshRenderer>().enabled = !FB.IsLoggedIn;
        GetComponent<BoxCollider2D>().enabled = !FB.IsLoggedIn;
    }
    private void LateUpdate()
    {
        // Clears the flag set by OnMouseDown at the end of the frame, so other scripts can tell
        // during that frame that a tap hit a button.
        _GM.instance.bButtonHitInThisFrame = false;      // release button hit flag, the bool has been consumed
    }

}
