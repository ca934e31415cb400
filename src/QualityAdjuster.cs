/*
 * Always deactivates the standalone objects and activates the mobile ones on Awake, on every
 * platform.
 */
using UnityEngine;

public class QualityAdjuster : MonoBehaviour {
    public GameObject[] standAloneObjs;
    public GameObject[] mobileObjs;
    // Use this for initialization
    void Awake()
    {
        foreach (GameObject go in standAloneObjs)
            go.SetActive(false);

        foreach (GameObject go in mobileObjs)
            go.SetActive(true);
    }
}
