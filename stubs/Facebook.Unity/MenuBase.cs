// Stand-in for the social network SDK's example menu base (Facebook.Unity.Example.MenuBase): OnGUI
// lays out the menu through GetGui with the immediate GUI stand-in, and HandleResult keeps the
// answer. Not the SDK's code: a plain stand-in.
using UnityEngine;

namespace Facebook.Unity.Example
{
    public abstract class MenuBase : MonoBehaviour
    {
        public string LastResponse { get; private set; }

        protected abstract void GetGui();

        void OnGUI() => GetGui();

        protected void LabelAndTextField(string label, ref string text)
        {
            GUILayout.Label(label);
            text = GUILayout.TextField(text);
        }

        protected bool Button(string label) => GUILayout.Button(label);

        protected void HandleResult(IResult result)
        {
            if (result == null) LastResponse = "Null Response";
            else if (result.Cancelled) LastResponse = "Cancelled Response: " + result.RawResult;
            else if (!string.IsNullOrEmpty(result.Error)) LastResponse = "Error Response: " + result.Error + " " + result.RawResult;
            else LastResponse = "Success Response: " + result.RawResult;
            Debug.Log(LastResponse);
        }
    }
}
