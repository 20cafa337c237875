using UnityEngine;

public class JustActivateThis_Xffect : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Calls every Activate method on this object's components, once, on the first enabled
        // frame.
        gameObject.SendMessage("Activate");
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
