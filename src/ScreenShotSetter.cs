/*
 * Puts the screenshot held by ApplicationController on this object's UITexture when it starts; the
 * UITexture must sit on the same object.
 */
using UnityEngine;

public class ScreenShotSetter : MonoBehaviour
{
    private void Start()
	{
		var texture = GetComponent<UITexture>();
		texture.mainTexture = ApplicationController.Instance.screenShot;
	}
}
