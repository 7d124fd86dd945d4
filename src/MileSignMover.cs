/*
 * Moves one signpost through the milestone distances. The coroutine places it for the current
 * milestone, drops it onto ground with a downward raycast and sets its label. It then waits until
 * the player is more than 116 units past it before advancing, for five milestones in all.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MileSignMover : MonoBehaviour {

    private int order;
    private Vector3 initialPos = new Vector3(0, 38.6f, 3);

    private Text text;
    public Vector3 mileSignCurrentPos;
    private Transform cTransform;           // signpost transform
    private Transform donkeyTransform;      // player transform

	void Start () {
        cTransform = transform;
        donkeyTransform = _GM.instance.Donkey.transform;
        order = 0;
        text = cTransform.GetComponentInChildren<Text>();
        StartCoroutine("ListenForUpdateSign");
	}

    // Repostion the sign in world space 
    private void UpdatePosition()
    {
        mileSignCurrentPos = initialPos;

        // When the high score equals this milestone, x stays at 0 from initialPos; otherwise x is
        // origin.x - 16 + milestone / distanceRatio, so milestone 100 with ratio 2 gives origin.x
        // + 34.
        if (Global.iHighScore != Global.Milestones[order])
        {
            mileSignCurrentPos.x = _GM.instance.Donkey.origin.x + (-16f + Global.Milestones[order] / _GM.instance.Donkey.distanceRatio);
        }

        cTransform.position = mileSignCurrentPos;
        LandMileSign();
        text.text = Global.Milestones[order].ToString();
	}

    private IEnumerator ListenForUpdateSign()
    {
        // Indexes Milestones from 0 to 4, so the array needs at least five entries.
        while (order < 5)
        {
            print("ORDER: " + order);
            UpdatePosition();

            // once signpost is x meter behind player, reposition it
            yield return new WaitUntil(() => cTransform.position.x - donkeyTransform.position.x < -116);
            
            ++order;
        }
    }



    /// <summary>
    /// A miss within 40 units leaves the sign at the height UpdatePosition already set.
    /// </summary>
    public void LandMileSign()
    {

        // launch probe phased
        RaycastHit2D hit = Physics2D.Raycast(
            mileSignCurrentPos,
            -Vector2.up,
            40f,
            Global.lMask);

        // if no hits, go next
        if (hit.collider == null)
            return;

        // refresh height
        mileSignCurrentPos.y = hit.point.y;
        cTransform.position = mileSignCurrentPos;

    }


}
