using UnityEngine;
using UnityEngine.SceneManagement;
using TanksMP;
public class dmStartScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Replaces this scene with "Intro" at once; that scene must be in the build settings.
		SceneManager.LoadScene ("Intro");
	}

	// Update is called once per frame
	void Update () {
	
	}
}
