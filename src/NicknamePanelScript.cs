using UnityEngine;
using UnityEngine.UI;

public class NicknamePanelScript : MonoBehaviour {
	public InputField inputField;
	// Use this for initialization
	void OnEnable () {
		// Focuses the field each time the panel opens, so typing starts without a tap.
		inputField.Select ();
		inputField.ActivateInputField ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
