/*
 * Moves the camera in LateUpdate. With no target it shows each child of cameraSpotsParent for five
 * seconds in turn. With a target it sits a fixed distance behind the target and looks down at it
 * from a height. DoShake starts a coroutine that lowers an intensity and flips an axis sign every
 * 0.02 seconds, and LateUpdate reads those fields to offset the position while the coroutine's
 * flag is set. HideMask toggles the respawn layers in the culling mask.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

namespace TanksMP
{
    public class FollowTarget : MonoBehaviour
    {

        public Transform target;
        public float distance = 10.0f;
        public float height = 5.0f;
        public LayerMask respawnMask;

        [HideInInspector]
        public Camera cam;
        [HideInInspector]
        public Transform camTransform;

        public float shakeIntensity = 0.5f;
        public float shakeDecay = 0.02f;

        public ShakePattern shakePattern;

        private float currentShakeIntensity;
        private bool isShakeRunning = false;
        /// <summary>
        /// Flips between 1 and -1 each shake step, so Horizontal and Vertical shakes alternate
        /// sides.
        /// </summary>
        private int shakeAxis = 1;

        public Transform cameraSpotsParent;
        private Transform currCameraSpot;
        private int currCameraSpotIndex = 0;

        private float _time;

        public void DoShake(ShakePattern sp)
        {
            shakePattern = sp;
            currentShakeIntensity = shakeIntensity;
            // If a shake is already running, this new coroutine ends at once, but the intensity
            // reset above still makes the running shake last longer.
            StartCoroutine(ProcessShake());
        }

        public void DoShake(ShakePattern sp , float _shakeIntensity, float _shakeDecay )
        {
            // These overwrite the stored defaults, so later one-argument calls reuse the last
            // values given here.
            shakeIntensity = _shakeIntensity;
            shakeDecay = _shakeDecay;

            shakePattern = sp;
            currentShakeIntensity = shakeIntensity;
            StartCoroutine(ProcessShake());
        }

        IEnumerator ProcessShake()
        {
            if (!isShakeRunning)
            {
                isShakeRunning = true;
                // With intensity 1 and decay 0.05, about 20 steps of at least 0.02 seconds run,
                // roughly 0.4 seconds; a decay of zero or less keeps the loop going forever.
                while (currentShakeIntensity > 0)
                {
                    currentShakeIntensity -= shakeDecay;
                    shakeAxis *= -1;
                    yield return new WaitForSeconds(0.02f);
                }

                isShakeRunning = false;
            }
        }

        public void cameratest()
        {

        }


        void Start()
        {
            // Needs at least one child under cameraSpotsParent and an AudioListener on this object
            // or one of its children.
            currCameraSpot = cameraSpotsParent.GetChild(0);

            cam = GetComponent<Camera>();
            camTransform = transform;
            Transform audioListenerTransform = GetComponentInChildren<AudioListener>().transform;
            audioListenerTransform.position = transform.position + transform.forward * distance;
        }

        void LateUpdate()
        {
            if (!target)
            {
                transform.position = currCameraSpot.position;
                transform.rotation = currCameraSpot.rotation;
                _time += Time.deltaTime;
                // Every five seconds moves to the next spot, and wraps to the first spot after the
                // last one.
                if ( _time > 5.0f)
                {
                    _time = 0.0f;
                    currCameraSpotIndex++;
                    if (currCameraSpotIndex > (cameraSpotsParent.GetChildCount() - 1))
                        currCameraSpotIndex = 0;
                    currCameraSpot = cameraSpotsParent.GetChild(currCameraSpotIndex);
                }

                return;

            }

            Vector3 cameraPosition = target.position;
            // This first placement, distance along negative X and height above the target, only
            // gives LookAt its angle; the position is overwritten below along the resulting
            // forward vector.
            cameraPosition -= Vector3.right * Mathf.Abs(distance);
            cameraPosition.y = target.position.y + Mathf.Abs(height);

            transform.position = cameraPosition;

            transform.LookAt(target);

            if (isShakeRunning)
            {
                // Horizontal and Vertical offset along world Z or Y by intensity times shakeAxis,
                // while Sphere ignores shakeAxis and picks a new random offset each frame.
                if (shakePattern == ShakePattern.Horizontal)
                {
                    transform.position = target.position - transform.forward * Mathf.Abs(distance) + new Vector3(0, 0, 1) * currentShakeIntensity * shakeAxis;
                }
                else if (shakePattern == ShakePattern.Vertical)
                {
                    transform.position = target.position - transform.forward * Mathf.Abs(distance) + new Vector3(0, 1, 0) * currentShakeIntensity * shakeAxis;


                }
                else if (shakePattern == ShakePattern.Sphere)
                {
                    transform.position = target.position - transform.forward * Mathf.Abs(distance) + Random.insideUnitSphere * currentShakeIntensity;


                }
            }
            else
            {
                transform.position = target.position - transform.forward * Mathf.Abs(distance);
            }

        }

        /// <summary>
        /// Hide or show the respawn mask
        /// </summary>
        /// <param name="hide"></param>
        public void HideMask(bool shouldHide)
        {
            // Clears the respawn layer bits from the culling mask, or sets them again.
            if (shouldHide)
                cam.cullingMask &= ~respawnMask;
            else
                cam.cullingMask |= respawnMask;
        }
    }
}
