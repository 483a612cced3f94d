/*
 * Sizes an orthographic camera from a target resolution and pixelsToUnits once in Awake. The
 * stretch mode picks the formula.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraFitter : MonoBehaviour {
	public enum StretchMode : int {
		Fixed, Stretch, FitWidth, FitHeight
	}
	
	public int targetWidth;
	public int targetHeight;
	
	public int pixelsToUnits;
	public StretchMode stretchMode;
	
	private float size = 1.0f;
	
	private void Awake() {
		var scale = 1f;
		
		switch (stretchMode) {
		case StretchMode.Fixed:
			scale = (float) targetHeight / Screen.height;
			
			// Centres a viewport of the target pixel size. A targetWidth of 800 on a 1000-pixel
			// screen gives x 0.1 and width 0.8.
			this.camera.rect = new Rect(
				(float) (Screen.width - targetWidth) / (2 * Screen.width),
				(float) (Screen.height - targetHeight) / (2 * Screen.height),
				(float) targetWidth / Screen.width,
				scale
			);
			
			size = (((float) targetHeight) / (float) (2 * pixelsToUnits));
			break;
		case StretchMode.Stretch:
		// Stretch is computed the same as FitWidth. Target 480x800 on a 1080x1920 screen gives
		// scale about 1.067, and with pixelsToUnits 100 the size is about 4.27.
		case StretchMode.FitWidth:
			scale = (targetWidth * Screen.height) / ((float) (targetHeight * Screen.width));
			size = scale * targetHeight / (2 * pixelsToUnits);
			break;
		case StretchMode.FitHeight:
			// Shows targetHeight pixels vertically. For example, 640 at 100 pixels per unit gives
			// size 3.2.
			size = ((float) targetHeight) / ((float) (2 * pixelsToUnits));
			break;
		}
		
		this.camera.orthographicSize = size;
	}
}
