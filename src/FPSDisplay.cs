/*
 * Shows frame time, frame rate and battery level as a small black label in the top-left corner.
 * Update keeps a smoothed frame time, and OnGUI turns it into text and also publishes the
 * whole-number frame rate to Global.currentFPS.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
    float deltaTime = 0.0f;

    void Update()
    {
        // Moves the running value 10% of the way toward the latest frame time, so single slow
        // frames barely show.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        int w = Screen.width;
        int h = Screen.height;

        GUIStyle style = new GUIStyle();

        Rect rect = new Rect(10, 6, w, h * 2 / 120);
        style.alignment = TextAnchor.UpperLeft;
        // The font scales with screen height: a 1200 px tall screen gives 1200 * 2 / 120 = 20.
        style.fontSize = h * 2 / 120;
        style.normal.textColor = new Color(0.0f, 0.0f, 0.0f, 1.0f);
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        
        Global.currentFPS = Mathf.FloorToInt(fps);
        string text = string.Format("{0:0.00} ms ({1:##} fps) Battery:{2:G}", msec, fps, Global.fBatteryLevel);
        GUI.Label(rect, text, style);
    }
}
