using UnityEngine;

/// <summary>
/// Squeezes this object's local X position by how far the screen differs from a 16:9 landscape
/// shape (_GM turns the screen to landscape), and publishes that factor in Global.ui_ratio.
/// </summary>
public class resolution_fit : MonoBehaviour {
    const float baseRatio = 0.5625f;

    public Transform Reference;
    Transform parent;

    // Use this for initialization
    void Awake () {
        float screenRatio = (float)Screen.height / Screen.width;
        print(name + " Screen Ratio: " + screenRatio);
        // Inverting the relative ratio gives the X factor: a 2340x1080 screen has ratio 0.4615,
        // divided by 0.5625 is 0.8205, so X is multiplied by about 1.22.
        screenRatio /= baseRatio;
        screenRatio = 1 / screenRatio;
        print("Final Ratio: " + screenRatio);

        if (Reference != null)
        {
            print("Ref is not NULL, storing parent...");
            parent = this.transform.parent;
            // Re-parenting to Reference keeps world position, so the X scaling is measured
            // relative to Reference instead of the usual parent.
            this.transform.SetParent(Reference);
        }
        Vector3 position = this.transform.localPosition;
        print("Base X = " + position.x);
        
        position.x *= screenRatio;
        this.transform.localPosition = position;

        print("Scaled X = " + position.x);

        if (Reference != null)
        {
            print("Ref is not NULL, REstoring parent...");
            this.transform.parent = parent;
        }
        // Set in Awake so scripts reading it in Start see the value.
        Global.ui_ratio = screenRatio;
    }
}
