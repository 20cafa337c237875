using UnityEngine;

namespace TanksMP
{
	// Makes all the UI elements look towards the main camera

	public class UIBillboard : MonoBehaviour 
	{
		public bool scaleWithDistance = false;

		private Transform camTrans;

		// Used for billboard effect
		public Transform trans;

		private float distance;

		public float scaleMultiplier = 1f;

		void Awake()
		{
			camTrans = Camera.main.transform;
		}

		void Update()
		{
			// Billboard effect
			trans.LookAt(trans.position + camTrans.rotation * Vector3.forward, camTrans.rotation * Vector3.up);

			if(!scaleWithDistance) 
				return;
			
			distance = (camTrans.position - transform.position).magnitude;
			// Scale grows linearly with distance: 20 units away with multiplier 1 gives scale 0.2.
			transform.localScale = Vector3.one * (distance * (scaleMultiplier / 100));
		}
	}
}
