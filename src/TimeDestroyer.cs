/*
 * Destroys its own GameObject time seconds after it starts, which is 0.1 s unless set otherwise.
 */
using UnityEngine;

public class TimeDestroyer : MonoBehaviour {
    public float time = 0.1f;
    void Start()
    {
        Destroy(gameObject, time);
    }
}
