/*
 * Makes this object trail its target along the x axis only, keeping the horizontal gap it had at
 * start.
 */
using UnityEngine;

public class FollowCamScript : MonoBehaviour
{
    public float speed = 5;
    public Transform ObjectToFollow;
    float offset = 0;
    Transform currentTransform;
    Vector3 tmpPos;

    // Use this for initialization
    void Start()
    {
        currentTransform = transform;
        offset = currentTransform.position.x - ObjectToFollow.position.x;
    }

    private void FixedUpdate()
    {
        tmpPos = currentTransform.position;
        // In FixedUpdate, deltaTime is the fixed step: with 0.02 and speed 5, each step closes 10%
        // of the gap.
        tmpPos.x = Mathf.Lerp(tmpPos.x, ObjectToFollow.position.x+offset, Time.deltaTime *speed);
        currentTransform.position = tmpPos;
    }
}
