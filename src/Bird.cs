/*
 * Flies the bird across the screen from its spawn side while it changes height at random, drops
 * one random item when it crosses x = 0, and recycles itself when the horizontal tween ends.
 */
using UnityEngine;
using System.Collections;
using DaikonForge.Tween;

public class Bird : MonoBehaviour
{
    public float speed;
    public float moveBy;
    public float minHeight;
    public float maxHeight;
    public AudioClip dropSound;
    public GameObject[] drops;
    private bool hasDropped;

    private Pausable p;
    private Tween<float> altitudeChanger;

    void Start() {
        p = GetComponent<Pausable>();

        // Birds left of zero fly right with a flipped sprite, and the rest negate moveBy to fly
        // left. The duration is |moveBy| / speed, so 20 units at speed 4 take 5.
        if (transform.position.x < 0) {
            transform.localScale = new Vector3(-1, 1, 1);
        } else {
            moveBy *= -1;
        }

        transform.TweenPosition()
            .SetEndValue(new Vector3(moveBy, 0))
            .SetEndRelative(true)
            .SetDuration(Mathf.Abs(moveBy) / speed)
            .SetAutoCleanup(true)
            .OnCompleted(RemoveSelf)
            .Play();

        StartCoroutine("Dive");
    }

    /// <summary>
    /// The drop fires once, on the first frame the bird is past x = 0 in its direction of travel.
    /// </summary>
    void Update() {
        if (moveBy > 0 && transform.position.x > 0 ||
            moveBy < 0 && transform.position.x < 0) {
            if (!hasDropped) {
                int i = Random.Range(0, drops.Length);
                drops[i].Spawn(transform.position);
                dropSound.PlayOneShot(false);

                hasDropped = true;
            }
        }
    }

    /// <summary>
    /// The altitude tween is stopped and released before recycling so it no longer moves the pooled
    /// object.
    /// </summary>
    void RemoveSelf(TweenBase sender) {
        if (altitudeChanger != null) {
            altitudeChanger.Stop();
            altitudeChanger.Release();
            altitudeChanger = null;
        }

        gameObject.Recycle();
    }

    void UpdateAltitude(float y) {
        Vector3 pos = transform.position;
        pos.y = y;
        transform.position = pos;
    }

    /// <summary>
    /// Loops forever: after a pausable wait of 0.5–3, one reused tween eases from the current
    /// height to a random height in [minHeight, maxHeight].
    /// </summary>
    IEnumerator Dive() {
        while (true) {
            yield return StartCoroutine(p.WaitForSeconds(Random.Range(.5f, 3f)));

            if (altitudeChanger == null) {
                altitudeChanger = Tween<float>.Obtain()
                    .SetEasing(TweenEasingFunctions.EaseOutQuart)
                    .OnExecute(UpdateAltitude);
            } else {
                altitudeChanger.Stop().Rewind();
            }

            altitudeChanger
                .SetStartValue(transform.position.y)
                .SetEndValue(Random.Range(minHeight, maxHeight))
                .SetDuration(Random.Range(.5f, 2f))
                .Play();
        }
    }
}
