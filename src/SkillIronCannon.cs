/*
 * Plays a laser skill: each laser scales up, then slides to its local origin while this object
 * spins, after which the lasers are hidden, the main camera shakes and the explosion object is
 * shown.
 */
using UnityEngine;
using DG.Tweening;

public class SkillIronCannon : MonoBehaviour {

    public GameObject[] lasers;
    public GameObject explosion;

    // Use this for initialization
    void Start () {
        foreach ( GameObject laser in lasers) 
            laser.transform.DOScale( new Vector3(7, 50, 7), 0.1f).SetEase(Ease.Linear).OnComplete(LaserBegin);
      
    }

    /// <summary>
    /// Called once for each laser's finished scale tween, and each call starts the move tweens for
    /// every laser plus another 3000-degree spin.
    /// </summary>
    void LaserBegin() {
        foreach (GameObject laser in lasers)
        {
            laser.transform.DOLocalMove(Vector3.zero, 1.3f).SetEase(Ease.InSine).OnComplete(DestroySelf);
            transform.DORotate(new Vector3(0, 3000, 0), 3, RotateMode.WorldAxisAdd).SetEase(Ease.InSine);

        }  
    }

    // Update is called once per frame
    void Update()
    {
        foreach ( GameObject laser in lasers) {
            // Resets each laser's world rotation every frame so the parent's spin doesn't turn the
            // lasers.
            laser.transform.rotation = Quaternion.Euler(0, 90, 0);
        }
    }


    void DestroySelf() {
        foreach( GameObject laser in lasers)
        {
            laser.SetActive(false);

            // Needs a FollowTarget component on the main camera.
            Camera.main.transform.GetComponent<TanksMP.FollowTarget>().DoShake(TanksMP.ShakePattern.Sphere, 1f,0.05f);
        }

        explosion.SetActive(true);
    }


}
