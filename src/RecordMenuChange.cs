/*
 * Reports menuName to Analytics as a scene change whenever enabled.
 */
using UnityEngine;

public class RecordMenuChange : MonoBehaviour {
	public string menuName;
	
	void OnEnable () {
		Analytics.RecordSceneChange(menuName);
	}
}
