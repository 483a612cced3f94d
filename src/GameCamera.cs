/*
 * Sizes an orthographic camera for a target resolution and pixels-per-unit, and offers position
 * and z-rotation shakes, zoom and focusing. The shakes use two DaikonForge tweens created in Awake
 * and released in OnDestroy. When one finishes, AfterShake restores the default position or the
 * identity rotation. The first instance attached to the main camera becomes Instance.
 */
using UnityEngine;
using DaikonForge.Tween;

public class GameCamera : MonoBehaviour {
	public enum StretchMode{
		Fixed,
		Stretch,
		FitWidth,
		FitHeight,
	}

	public int targetWidth;
	public int targetHeight;
	public int pixelsToUnits;
	public StretchMode stretchMode;
	#region Singleton object
	private static GameCamera _instance;
	public static GameCamera Instance{get{return _instance;}}
	#endregion
	
	private TweenShakeVector posShaker;
	private TweenShake rotShaker;

	public Vector3 defaultPos = new Vector3(0f, 0f, -10f);
	
	private float size = 1f;
	private float sizeScale = 1f;
	
	void Awake () {
		// Other GameCamera components still size their own camera but cannot be reached through
		// Instance.
		if(_instance == null && Camera.main == this.camera){
			_instance = this;
		}
		
		float ratio = 1f;
		switch(stretchMode){
		case StretchMode.Fixed:
			ratio = (float) targetHeight / Screen.height;
			// Fixed keeps the target pixel size centred: a 480x320 target on a 960x640 screen
			// gives a viewport at x 0.25, y 0.25 with width 0.5 and height 0.5.
			this.camera.rect = new Rect(
				(float) (Screen.width-targetWidth)/(2*Screen.width), 
				(float) (Screen.height-targetHeight)/(2*Screen.height), 
				(float) targetWidth / Screen.width, 
				ratio);
			// For example, targetHeight 320 with pixelsToUnits 100 gives an orthographic size of
			// 1.6.
			size = (float) targetHeight / (2 * pixelsToUnits);
			break;
		case StretchMode.Stretch:
		case StretchMode.FitWidth:
            // Keeps the target width visible: 480x320 on 1136x640 gives a ratio of 307200/363520,
            // about 0.845, so with 100 pixels per unit the size is about 1.35 and the view is
            // still 4.8 units wide.
            ratio = (float)(targetWidth * Screen.height) / (targetHeight * Screen.width);
			size = ratio * targetHeight / (2 * pixelsToUnits);
			break;
		case StretchMode.FitHeight:
			size = (float) targetHeight / (2 * pixelsToUnits);
			break;
		}
		this.camera.orthographicSize = size;
		this.transform.position = defaultPos;

        posShaker = TweenShakeVector.Obtain()
            .OnExecute(Shake)
            .OnComplete(AfterShake);

        rotShaker = TweenShake.Obtain()
            .OnExecute(ShakeRotation)
            .OnComplete(AfterShake);
	}

    void OnDestroy()
    {
        posShaker.Release();
        posShaker = null;

        rotShaker.Release();
        rotShaker = null;
    }

    void AfterShake(TweenBase sender)
    {
        if (sender == posShaker)
        {
            transform.localPosition = defaultPos;
        }
        else if (sender == rotShaker)
        {
            transform.rotation = Quaternion.identity;
        }
    }

	/// <summary>
	/// Only x and y follow the tween; z keeps its current value.
	/// </summary>
	void Shake(Vector3 pos){
		Vector3 cPos = transform.localPosition;
		cPos.x = pos.x;
		cPos.y = pos.y;
		transform.localPosition = cPos;
	}
	
	public void Shake(Vector2 amount, float duration, float delay = 0f,  bool increasing = false){
		// Reset clears zoom, position and rotation so a new shake starts from zero.
		Reset();
		posShaker.SetStartValue(Vector3.zero)
			.SetShakeMagnitude(amount)
			.SetIncreasing(increasing)
			.SetDuration(duration);
		if(delay > 0){
			posShaker.SetDelay(delay);
		}
		// Stop and Rewind let a shake restart while one is already running.
		posShaker.Stop().Rewind().Play();
	}
	
	void ShakeRotation(Vector3 rot){
		Quaternion cRot = transform.rotation;
		Vector3 euler = cRot.eulerAngles;
		euler.z = rot.z;
		cRot.eulerAngles = euler;
		transform.rotation = cRot;
	}
	
	public void ShakeRotation(float amount, float duration, float delay = 0f, bool increasing = false){
		Reset ();
		rotShaker.SetStartValue(Vector3.zero)
			.SetShakeMagnitude(amount)
			.SetShakeSpeed(100f)
			.SetIncreasing(increasing)
			.SetDuration(duration);
		if(delay > 0){
			rotShaker.SetDelay(delay);
		}
		rotShaker.Stop().Rewind().Play();
	}
	
	public void Zoom(float zoom){
		sizeScale = zoom;
		// The base size is divided, so a zoom of 2 halves the visible height and 0.5 doubles it.
		this.camera.orthographicSize = size / sizeScale;
	}
	
	public void FocusTo(GameObject o, Vector3 offset){
		Vector3 focusPos = o.transform.position + offset;
		// The camera keeps its default depth instead of taking the target's z.
		focusPos.z = defaultPos.z;
		this.transform.position = focusPos;
	}
	
	public void FocusTo(GameObject o){
		FocusTo(o, default(Vector3));
	}
	
	public void Reset(){
		Zoom(1f);
		this.transform.localPosition = defaultPos;
		transform.rotation = Quaternion.identity;
	}
}
