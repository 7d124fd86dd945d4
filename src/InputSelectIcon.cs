/*
 * Every half second of real time, shows the touch icon or the TV icon according to
 * Global.bAndroidTV, so the icon switches soon after remote input is detected.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InputSelectIcon : MonoBehaviour
{
    public GameObject TouchIcon;
    public GameObject TVIcon;

    void Start()
    {
        StartCoroutine("InputListener");
    }

    private IEnumerator InputListener()
    {
        while (true)
        {
            TouchIcon.SetActive(!Global.bAndroidTV);
            TVIcon.SetActive(Global.bAndroidTV);
            yield return new WaitForSecondsRealtime(0.5f);
        }
    }
}
