/*
 * At Start, with about even odds, an object begins an endless flicker: after a random 0.2–2 s wait
 * its material "_color" drops to 0.8 alpha for 0.05–0.1 s.
 */
using UnityEngine;
using System.Collections;

public class LightBounce : MonoBehaviour {

	private Color dimColor;

	// Use this for initialization
	void Start () {
        dimColor=new Color(1.0f,1.0f,1.0f,0.8f);
	    if(Random.value>0.5f)
            StartCoroutine("Loop");
	}

    IEnumerator Loop() {
        while(true) {
            yield return
                new WaitForSeconds(Random.Range(0.2f, 2f));
                renderer.material.SetColor("_color", dimColor);
            yield return
                new WaitForSeconds(Random.Range(0.05f, 0.1f));
                renderer.material.SetColor("_color",Color.white);
        }
    }
}
