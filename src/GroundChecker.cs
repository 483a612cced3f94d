/*
 * Casts a line between two stake transforms each physics step and keeps the hits so other code can
 * ask whether the object is on the ground and on which layers.
 */
using UnityEngine;

public class GroundChecker : MonoBehaviour { /// Checks if behavior is touching ground
    public Transform stakeA, stakeB;

    public LayerMask filter;

    public RaycastHit2D[] groundData { get; private set; }
    public int groundCount { get; private set; }

    public bool onGround { get; private set; }

    void Awake() {
        // Up to 50 hits are kept per step.
        groundData = new RaycastHit2D[50];
        groundCount = 0;
    }

    void FixedUpdate() {
        groundCount = Physics2D.LinecastNonAlloc(
            stakeA.position,
            stakeB.position, 
            groundData,
            filter.value
        );

        onGround = groundCount > 0;
    }

    /// <summary>
    /// Checks only the hits from the last physics step; the parameter hides the field of the same
    /// name.
    /// </summary>
    public bool CheckLayer(LayerMask filter) {
        for(int i=0; i<groundCount; i++) {
            int compare = filter.value & (1 << groundData[i].collider.gameObject.layer);

            if(compare != 0)
                return true;
        }
        return false;
    }
}
