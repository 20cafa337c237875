using UnityEngine;

public class SetFrameScript : MonoBehaviour
{
    public int frame;

    // Use this for initialization
    void Start()
    {
        // Applied once at start; ignored while vSync is on, -1 restores default.
        Application.targetFrameRate = frame;
    }

    // Update is called once per frame
    void Update()
    {
    }
}
