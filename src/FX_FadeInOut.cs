/*
 * Fades a UI Image from its starting alpha down to fully transparent, then deactivates its object.
 * After a restart the object is switched off at once, so the fade only plays on a fresh launch,
 * and it pauses while the game is in progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class FX_FadeInOut : MonoBehaviour
{
    private enum Fade
    {
        In,
        Out,
        Done
    }

    Fade currentMode;
    Image cImage;
    public float FadeSpeed=1;
    float tmpCount;
    Color tmpColor;

    private void Start() {
        if (Global.bRestarted)
        {
            this.gameObject.SetActive(false);
        } else
        {
            currentMode = Fade.In;
            cImage = this.gameObject.GetComponent<Image>();
            tmpCount = cImage.color.a;
        }
    }
    private void Update()
    {
        if (_GM.instance.bIsInGame || currentMode == Fade.Done)
            return;

        tmpColor = cImage.color;
        switch (currentMode)
        {
            case Fade.In:
                // At FadeSpeed 1 an image starting at alpha 1 reaches zero after about one second.
                tmpCount -= Time.deltaTime * FadeSpeed;
                if (tmpCount <= 0)
                {
                    tmpCount = 0;
                    // Deactivating the object stops further Update calls, so the mode stays In and
                    // the clamped zero alpha is still written below.
                    this.gameObject.SetActive(false);
                }
                tmpColor.a = tmpCount;
                cImage.color = tmpColor;
                break;
            case Fade.Out:
                tmpCount += Time.deltaTime * FadeSpeed;
                if (tmpCount >= 1)
                {
                    tmpCount = 1;
                    currentMode = Fade.Done;
                }
                tmpColor.a = tmpCount;
                cImage.color = tmpColor;
                break;
        }
    }
}
