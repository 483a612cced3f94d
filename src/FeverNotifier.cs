/*
 * Starts a fever on the fever manager when the object receives the OnDead message, picking the
 * normal or boss kind from feverType.
 */
using UnityEngine;

public class FeverNotifier : MonoBehaviour {
    public enum FeverType { 
        Normal,
        Boss
    }
    public FeverType feverType;

    void OnDead() {
        switch(feverType) { 
            case FeverType.Normal:
                FeverManager.Instance.InitiateNormalFever();
                break;
            case FeverType.Boss:
                FeverManager.Instance.InitiateBossFever();
                break;
        }
    }
}
