using UnityEngine;

public class turnoffOnClick : MonoBehaviour {
    public GameObject objToTurnoff;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Hides objToTurnoff; nothing here turns it back on.
    /// </summary>
    void pushed()
    {
        objToTurnoff.SetActive(false);
    }
}
