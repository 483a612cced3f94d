/*
 * Remembers an object's starting layer and lets callers switch it to another layer, by index or
 * name, and later restore it.
 */
using UnityEngine;

public class LayerSwitcher: MonoBehaviour {
    public int baseLayer { get; private set; }

    void Awake() {
        // Read in Awake, so ResetLayer returns to the layer the object had when it was created.
        baseLayer = gameObject.layer;
    }

    public void SwitchLayer(int layer) {
        gameObject.layer = layer;
    }

    public void SwitchLayer(string layerName) {
        SwitchLayer(LayerMask.NameToLayer(layerName));
    }

    public void ResetLayer() {
        gameObject.layer = baseLayer;
    }
}
