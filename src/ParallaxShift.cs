using UnityEngine;

public class ParallaxShift : MonoBehaviour {

    public double offset;
    public double parallaxRatio = 0.8f;
    public double referencePosition;
    
    private double shift;

    void Start ()
    {
        InitOffset();
    }

    /// <summary>
    /// Each frame moves the object by parallaxRatio times the reference's movement since the last
    /// frame, then re-bases. Example: ref moves 10 at ratio 0.8, so the object moves 8.
    /// </summary>
    void LateUpdate()
    {
        shift = _GM.instance.ParallaxRef.position.x;
        shift -= referencePosition;
        shift *= parallaxRatio;
        transform.Translate((float)shift, 0, 0);

        InitOffset();
    }

    public void InitOffset()
    {
        referencePosition = _GM.instance.ParallaxRef.position.x;
        offset = transform.position.x - _GM.instance.ParallaxRef.position.x;
    }

}
