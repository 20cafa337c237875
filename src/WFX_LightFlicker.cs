/*
 * Toggles the attached Light on and off, keeping each state for time seconds of summed frame
 * deltas, and for at least one frame.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Light))]
public class WFX_LightFlicker : MonoBehaviour {
    private float timer;
	public float time = 0.05f;
	
	// Use this for initialization
	void Start () {
		timer = time;
		StartCoroutine("Flicker");
	}

    IEnumerator Flicker() {
        while (true) {
            GetComponent<Light>().enabled = !GetComponent<Light>().enabled;
            do {
                timer -= Time.deltaTime;
                yield return null;
            } while(timer > 0);
            // Any time past zero is dropped rather than carried into the next interval.
            timer = time;
        }
    }
}
