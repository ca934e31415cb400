/*
 * Plays the animation and emits 150 particles when hit by an object on a layer in layersExplode.
 */
using UnityEngine;

public class Baloon : MonoBehaviour {

    public LayerMask layersExplode ;

    void OnCollisionEnter(Collision collision)
    {
        if ((layersExplode.value & 1<<collision.gameObject.layer) == 1 << collision.gameObject.layer)
        {
            animation.Play();
            GetComponent<ParticleSystem>().Emit(150);
        }
    }
}
