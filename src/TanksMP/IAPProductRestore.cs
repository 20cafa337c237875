/*
 * Hides its own GameObject as soon as it starts.
 */
using UnityEngine;

namespace TanksMP
{
	public class IAPProductRestore : MonoBehaviour
	{
		private void Start ()
		{
			gameObject.SetActive(false);
		}

		public void Restore ()
		{

		}
	}
}
