/*
 * Debug buttons and first-launch detection: a saved preference flag decides whether the
 * FirstLaunch object shows, and debug buttons can clear that flag, fake a score by moving the
 * donkey's origin, or zero and push the highscore; the restart button sets a per-frame button-hit
 * flag before restarting.
 */
using UnityEngine;
using UnityEngine.UI;

#region Debug Cosoles Managment
public class DebugCommands : MonoBehaviour {   
    private float tmpTimeSpeed;    
    public Text score;
    void Awake(){
		GameObject go = GameObject.Find ("FirstLaunch");
		if (go == null) {
			Debug.LogError ("No FirstLaunch Text object to display!!!");
		} else {
			// The key is written on the first run, so only runs after it hide the object until
			// MakeFirstLaunch deletes the key.
			if (PlayerPrefs.HasKey ("NotAFirstLaunch")) {
				Global.bFirstLaunch = false;
				go.SetActive(false);
			} else {
				PlayerPrefs.SetString ("NotAFirstLaunch", "1");
				go.SetActive (true);
			}
		}
    }
    public void MakeFirstLaunch() {
        PlayerPrefs.DeleteKey("NotAFirstLaunch");
    }
    public void SetScore() {
        float iScore;
        if (float.TryParse(score.text, out iScore)) {
            // Shifts origin.x back by score / distanceRatio; for example, "50" with a ratio of 2
            // moves it by -25.
            _GM.instance.Donkey.origin.x -= iScore / _GM.instance.Donkey.distanceRatio;
            Debug.Log("SCORE " + score.text + " has been set");
        } else {
            Debug.Log("SCORE could not be parsed.");
        }
    }
    public void ClearHighscore() {
        Global.iHighScore = 0;
        _GM.PushHighscore();
        _GM.instance.best.text = "Best: " + Global.iHighScore + " m";
        Debug.Log(" ============ HIGHSCORE has been set to 0 ============");
    }
}
#endregion

#region Misc
public class RestartButton : MonoBehaviour {   
    void OnMouseDown() {
        // The flag stays true only until this object's LateUpdate clears it, every frame.
        _GM.instance.bButtonHitInThisFrame = true;
        Debug.Log("RESTART CLICK");
        _GM.instance.Restart();        
    }
    void LateUpdate() {
        _GM.instance.bButtonHitInThisFrame = false;
    }
}
#endregion
