/*
 * Keeps a shadow sprite under its parent, either on the ground found by a downward raycast or at a
 * fixed height. The shadow grows and fades as the parent rises.
 */
using UnityEngine;

public class Shadow : MonoBehaviour {
	public LayerMask filter;
	public float maxDistance = 5;
	public float maxScale = 1.5f;
	public bool simpleShadow;
	public float simpleShadowPosition;
	
	Transform origin;
	Vector2 initScl;
	SpriteRenderer sr;
	float initAlpha;
	RaycastHit2D[] hit;

	void Awake () {
		origin = transform.parent;
		initScl = transform.localScale;
		sr = (SpriteRenderer)renderer;
		initAlpha = sr.color.a;
		hit = new RaycastHit2D[1];
	}

	void Update () {
		if(simpleShadow) {
			Vector3 pos = transform.position;
			Color col = sr.color;
			// In this mode height is not capped, so beyond maxDistance the scale keeps growing
			// while alpha stays 0.
			float dist = Mathf.Abs(simpleShadowPosition - origin.position.y);
			pos.y = simpleShadowPosition;
			// Scale runs from 1 at ground level to maxScale at maxDistance. With 5, 1.5 and a
			// height of 2, scale is 1.2 and alpha is 0.6, capped by the initial alpha.
			float scale = 1+(maxScale-1)*(dist/maxDistance);
			col.a = Mathf.Clamp(1-dist/maxDistance, 0, initAlpha);
			transform.position = pos;
			transform.localScale = new Vector3(initScl.x*scale, initScl.y*scale, 1);
			sr.color = col;
			return;
		}
		
		int hitCount = Physics2D.RaycastNonAlloc(origin.position, new Vector2(0, -1), hit, maxDistance, filter.value);
		Color color = sr.color;
		if(hitCount>0) {
			Vector3 pos = transform.position;
			float dist = Mathf.Abs(hit[0].point.y - origin.position.y);
			pos.y = hit[0].point.y;
			float scale = 1+(maxScale-1)*(dist/maxDistance);
			color.a = Mathf.Clamp(1-dist/maxDistance, 0, initAlpha);
			transform.position = pos;
			transform.localScale = new Vector3(initScl.x*scale, initScl.y*scale, 1);
		} else color.a = 0;
		sr.color = color;
	}
}
