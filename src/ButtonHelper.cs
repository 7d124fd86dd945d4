using UnityEngine;

/// <summary>
/// Holds the disabled flag that the button scripts write from their own state.
/// </summary>
public class ButtonHelper : MonoBehaviour
{
    //Used to alter the default color by the button scripts on load. 
    //This is mainly if devices have an unsustainable refresh rate of OnValidate()-calls (e.g. Chrome for WebGL builds)

    public bool bIsButtonDisabled;

}
