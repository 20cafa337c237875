/*
 * Animates a loading label while the object is enabled: a coroutine cycles through three frames,
 * highlighting one dot per frame and advancing every half second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MovementEffects;
using UnityEngine.UI;
public class LoadingScript : MonoBehaviour {
	 /// <summary>
	 /// frame is not reset in OnEnable, so re-enabling resumes the cycle where it stopped.
	 /// </summary>
	 int frame = 0;
	public Text loadingText;
	// Use this for initialization
	void OnEnable () {
		Timing.RunCoroutine(animating().CancelWith(this.gameObject));
	}
	private IEnumerator<float> animating(){
		while(true){
			if(frame == 0){
				loadingText.text = "Loading<color=lightblue>.</color>..";
			}
			if(frame == 1){
				loadingText.text = "Loading.<color=lightblue>.</color>.";
			}
			if(frame == 2){
				loadingText.text = "Loading..<color=lightblue>.</color>";
			}
			yield return Timing.WaitForSeconds (0.5f);
			frame++;
			if (frame > 2) {
				frame = 0;
			}
		}

	}
}
