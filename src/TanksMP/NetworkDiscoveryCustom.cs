/*
 * An empty component with no fields or behavior.
 */
using UnityEngine;

namespace TanksMP
{
	public class NetworkDiscoveryCustom : MonoBehaviour
	{
	}
}
