/*
 * Each frame casts a ray from origin along its forward direction and moves target to the first
 * point hit; when nothing is hit, target stays where it was.
 */
using UnityEngine;

public class DynamicDOF : MonoBehaviour
{

    public Transform origin;
    public GameObject target;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        Ray raycast = new Ray(origin.transform.position , origin.transform.forward );
        RaycastHit raycastHit;

        raycastHit = new RaycastHit();
        if( Physics.Raycast( raycast, out raycastHit, Mathf.Infinity ))
        {
            // The debug ray is drawn one unit long, because forward is a unit vector, and it shows
            // only in the Scene view.
            Debug.DrawRay(origin.transform.position, origin.transform.forward, Color.cyan);
            target.transform.position = raycastHit.point;
        }
        else
            Debug.DrawRay(origin.transform.position, origin.transform.forward, Color.cyan);


    }
}
