/*
 * Plays a press animation and click sound, then starts the no-ads purchase. The click counts as a
 * button hit until LateUpdate clears it that frame.
 */
using UnityEngine;

public class AdsButton : MonoBehaviour
{
    private Animator anim;

    void Start()
    {
        anim = GetComponent<Animator> ();
    }

    public void OnMouseDown()
    {
        _GM.instance.bButtonHitInThisFrame = true;
        anim.SetTrigger ("ButtonPressed");
        _GM.instance.optionsMenu.PlayClickSound ();
        _GM.instance.Purchases.BuyNonConsumable ();
    }

    void LateUpdate()
    {
        _GM.instance.bButtonHitInThisFrame = false;
    }
}
