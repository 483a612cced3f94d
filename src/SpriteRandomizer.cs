/*
 * Picks a random sprite from the array at start. If no renderer is assigned, it uses the
 * SpriteRenderer on the same object.
 */
using UnityEngine;

public class SpriteRandomizer : MonoBehaviour {
    public SpriteRenderer   spriteRenderer;
    public Sprite[]         sprites;

    void Start() {
        if (spriteRenderer == null) {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }
        int index = Random.Range(0, sprites.Length * 10) % sprites.Length;
        spriteRenderer.sprite = sprites[index];
    }
}
