/*
 * A click logs and starts the game through _GM.instance.StartGame.
 */
using UnityEngine;

public class StartButton : MonoBehaviour {

    void OnMouseDown()
    {
        Debug.Log(" - START CLICK - ");
        _GM.instance.StartGame();
    }
}
