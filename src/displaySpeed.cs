using UnityEngine;

/// <summary>
/// Debug overlay that shows the Rigidbody2D velocity of objectToListen in the top-left corner.
/// </summary>
public class displaySpeed : MonoBehaviour {

	void OnGUI()
	{
		// Get the width and height of the screen:
		int w = Screen.width, h = Screen.height;
		// Create a new style for the GUI:
		GUIStyle style = new GUIStyle();

		// Create a rectangle for the label
		Rect rect = new Rect(10, 40, w, h * 2 / 100);

		// Specify the alignment of the text in the label:
		style.alignment = TextAnchor.UpperLeft;

		// Specify the size of the text in the label as a percentage of the screen height:
		style.fontSize = h * 3 / 100;

		// You can also specify color:
		style.normal.textColor = new Color(0.1f, 0.1f, .2f, 1.0f);

		// Create a string to put in the label (in this case it's the velocity of the rigidbody)
		string text = objectToListen.GetComponent<Rigidbody2D>().velocity.ToString();

		// Draw the label in the rectangle:
		GUI.Label(rect, text, style);
	}
	/// <summary>
	/// Must have a Rigidbody2D, because OnGUI reads its velocity every GUI event.
	/// </summary>
	public GameObject objectToListen;
}
