/*
 * Moves this object by the target's per-step movement times paralaxScale on the enabled axes,
 * optionally smoothed.
 */
using UnityEngine;

public class FollowParallax : MonoBehaviour
{
    public Transform target;
    public bool xAxis;
    public bool yAxis;
    public bool smoothing;
    public Vector2 min;
    public Vector2 max;
    public float paralaxScale = 1f;

    Vector3 previousPos;

    void Start()
    {
        // The target must be set before Start, because its position is read here without a null
        // check.
        previousPos = target.position;
    }

    void FixedUpdate()
    {
        Vector3 pos = transform.position;
        // For a target that moved 2 units with scale 0.5, the step here is 1 unit.
        Vector3 relativePos = (target.position - previousPos) * paralaxScale;
        Vector3 newPos = pos + relativePos;

        if(xAxis)
        {
            if(smoothing)
                pos.x = Mathf.Lerp(pos.x, newPos.x, Time.deltaTime);
            else
                pos.x = newPos.x;
        }

        if(yAxis)
        {
            if(smoothing)
                pos.y = Mathf.Lerp(pos.y, newPos.y, Time.deltaTime);
            else
                pos.y = newPos.y;
        }

        transform.position = pos;
        // The baseline is updated every step, so each step uses only the latest movement of the
        // target.
        previousPos = target.position;
    }
}
