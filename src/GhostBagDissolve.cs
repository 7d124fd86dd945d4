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
        // This edits the renderer's own copy of the material, so each ghost dissolves on its own.
        m = transform.GetComponentInChildren<SkinnedMeshRenderer>().material;
    }

    // Update is called once per frame
    void Update()
    {
        var tmpColor = m.color;
        tmpColor.r = Mathf.Clamp01(Time.time - t);
        m.color = tmpColor;
    }
}
