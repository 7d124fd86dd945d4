using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class venzel_scale : MonoBehaviour {

    public Text textToWatch;
    public float scaleRatio;
    Transform DecorR, DecorL;

    int textWidth;
    int oldTextWidth;

    // Use this for initialization
    void Awake()
    {
        DecorR = transform.GetChild(0); // DecorR;
        DecorL = transform.GetChild(1); // DecorL;
    }

    void OnEnable()
    {
        StartCoroutine("UpdateDecor");
    }

    IEnumerator UpdateDecor()
    {
        // Starting positions are captured each time the component is enabled, less the offset
        // already applied, and every offset is measured from them.
        Vector3 posR = DecorR.position;
        Vector3 posL = DecorL.position;
        posR.x -= scaleRatio * oldTextWidth;
        posL.x += scaleRatio * oldTextWidth;
        while (true)
        {
            // Character count minus one, so a one-character label leaves decorations at their
            // starting spots.
            textWidth = textToWatch.text.Length-1;
            if (oldTextWidth != textWidth)
            {
                Vector3 tmpPos = posR;
                tmpPos.x += scaleRatio * textWidth;
                DecorR.position = tmpPos;

                tmpPos = posL;
                tmpPos.x -= scaleRatio * textWidth;
                DecorL.position = tmpPos;

                // Decorations move only when the length changes, shifting each side by scaleRatio
                // per character.
                oldTextWidth = textWidth;
            }
            yield return null;
        }
    }

    void OnDisable()
    {
        StopCoroutine("UpdateDecor"); 
    }
}
