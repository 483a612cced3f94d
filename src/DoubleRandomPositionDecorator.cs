/*
 * Moves each decorated object on each axis into one of two bands chosen by a coin flip: 0.5 to 1.5
 * times the min, or 0.5 to 1.5 times the max. For example, xMax 2 adds between 1 and 3.
 */
using System;
using UnityEngine;
using Modifier = DaikonForge.Tween.UpdateCallback;

public class DoubleRandomPositionDecorator : SpawnDecorator {
	public float xMin;
	public float xMax;
	
	public float yMin;
	public float yMax;

	public override void Decorate(GameObject o) {
		var pos = o.transform.position;
		if(UnityEngine.Random.value < 0.5f) {
			pos.x += UnityEngine.Random.Range(xMin*1.5f, xMin*0.5f);
		} else {
			pos.x += UnityEngine.Random.Range(xMax*0.5f, xMax*1.5f);
		}

		if(UnityEngine.Random.value < 0.5f) {

			pos.y += UnityEngine.Random.Range(yMin*1.5f, yMin*0.5f);
		} else {
			pos.y += UnityEngine.Random.Range(yMax*0.5f, yMax*1.5f);
		}

		o.transform.position = pos;
	}
}
