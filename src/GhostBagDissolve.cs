using UnityEngine;

public class GhostBagDissolve : MonoBehaviour
{
    private float t;
    private Material m;
    // Use this for initialization
    void Start()
    {
        // The object is destroyed after 2 s, and the red channel ramps 0 to 1 over the first
        // second.
        Destroy(gameObject, 2);
        t = Time.time;
        // This edits the shared material, so all objects using it dissolve together.
        m = transform.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterial;
    }

    // Update is called once per frame
    void Update()
    {
        var tmpColor = m.color;
        tmpColor.r = Mathf.Clamp01(Time.time - t);
        m.color = tmpColor;
    }
}
