/*
 * Each physics step moves this object toward the target's position plus offset, only on enabled
 * axes and only once the gap exceeds that axis's threshold. It either snaps there or lerps, then
 * clamps to min/max unless infinite. FeverManager switches axes, smoothing and offset at runtime.
 */
using UnityEngine;

public class Follow : MonoBehaviour
{
    public GameObject target;
    public bool xAxis;
    public bool yAxis;
    public Vector2 threshold;
    public Vector2 offset;
    public bool smoothing;
    public bool infinite;
    public Vector2 min;
    public Vector2 max;
    public bool autoFollowPlayer;

    bool IsOutOfThreshold(float a, float b, float threshold)
    {
        return Mathf.Abs(a - b) > threshold;
    }

	void Start()
	{
		// The player is picked only once, in Start, and only if no target was set.
		if (target == null && autoFollowPlayer && GameController.Instance != null)
		{
			target = GameController.Instance.player;
		}
	}

    void FixedUpdate()
    {
        if (!target)
            return;

        Vector3 targetPos = target.transform.position + (Vector3)offset;
        Vector3 pos = transform.position;

        if (xAxis && IsOutOfThreshold(pos.x, targetPos.x, threshold.x))
        {
            // Lerping by Time.deltaTime moves a fraction of the gap per step; at 0.02 s that is
            // 2%, so the object trails behind.
            if (smoothing)
                pos.x = Mathf.Lerp(pos.x, targetPos.x, Time.deltaTime);
            else
                pos.x = targetPos.x;
        }

        if (yAxis && IsOutOfThreshold(pos.y, targetPos.y, threshold.y))
        {
            if (smoothing)
                pos.y = Mathf.Lerp(pos.y, targetPos.y, Time.deltaTime);
            else
                pos.y = targetPos.y;
        }

        // When the clamp applies, it overrides the follow result and also affects axes that are
        // not followed.
        if (!infinite)
        {
            pos.x = Mathf.Clamp(pos.x, min.x, max.x);
            pos.y = Mathf.Clamp(pos.y, min.y, max.y);
        }

        transform.position = pos;
    }
}
