using System.Diagnostics;
using UnityEngine;


public class exitGameScript : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if( Input.GetKeyDown(KeyCode.Escape) )
        {
            // Kills the process at once, skipping Unity's quit callbacks such as
            // OnApplicationQuit.
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }
	}
}
