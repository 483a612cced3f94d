/*
 * Switches every object in feverObjects on or off together; FeverManager activates them for the
 * fall and deactivates them on landing.
 */
using UnityEngine;

public class FeverObject : MonoBehaviour
{
    public GameObject[] feverObjects;

    public void Activate()
    {
        foreach (var r in feverObjects)
        {
            r.SetActive(true);
        }
    }

    public void Deactivate()
    {
        foreach (var r in feverObjects)
        {
            r.SetActive(false);
        }
    }
}
