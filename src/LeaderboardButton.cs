/*
 * A click sets the frame's button-hit flag and, when logged in to Facebook with no userpic reads
 * pending, swaps the options menu views; LateUpdate clears the flag.
 */
using UnityEngine;
using Facebook.Unity;

public class LeaderboardButton : MonoBehaviour
{
    public void OnMouseDown()
    {
        _GM.instance.bButtonHitInThisFrame = true;
        if (FB.IsLoggedIn && (Global.iUserpicReadingCount == 0))
        {
            _GM.instance.optionsMenu.PlayClickSound();
            _GM.instance.optionsMenu.SwapActiveButtons();   // Swap options menu UI
            _GM.instance.UserpicManager.ExpandContractPics();    // Swap buttons visuals
        }
    }


    private void LateUpdate()
    {
        _GM.instance.bButtonHitInThisFrame = false;
    }
}
