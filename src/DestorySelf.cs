using UnityEngine;

/// <summary>
/// Counts dtime seconds down, then destroys its own GameObject.
/// </summary>
public class DestorySelf : MonoBehaviour {

    public float dtime = 2;
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        dtime -= Time.deltaTime;

        // Only checked every 10th frame, so removal can lag up to 9 frames past zero.
        if(Time.frameCount % 10 == 0 && dtime < 0  ) Destroy(gameObject);
    }
}
