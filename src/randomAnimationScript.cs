/*
 * Every two seconds sets the Animator's state integer to a random value from 1 to 4, because the
 * integer form of Random.Range excludes its maximum.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class randomAnimationScript : MonoBehaviour {

    private Animator ani;
    // Use this for initialization
    void Start () {
        ani = GetComponent<Animator>();
        StartCoroutine(animate());
    }

    private IEnumerator animate() {
        while( true )
        {
            yield return new WaitForSeconds(2);
            ani.SetInteger("state", Random.Range(1,5) );
        }
    }
}
