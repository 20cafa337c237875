/*
 * Tints every child renderer, inactive ones too, through each one's own material instance.
 */
using UnityEngine;

namespace TanksMP
{
	public class ParticleColor : MonoBehaviour
	{
		public void SetColor(Color color)
		{
			foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
				r.material.color = color;
		}
	}
}
