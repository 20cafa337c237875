using UnityEngine;

namespace TanksMP
{
	/// <summary>
	/// Holds one power-up. Every client spawns its own copy, since Powerup.spawner is not sent over
	/// the network; the master's "Destroy" RPC takes it away on all of them together.
	/// </summary>
	public class ObjectSpawner : Photon.MonoBehaviour
	{
		public GameObject prefab;
		// Seconds the power-up stays away once taken.
		public float respawnTime = 15f;

		[HideInInspector] public GameObject obj;

		void Start()
		{
			Spawn();
		}

		void Spawn()
		{
			obj = PoolManager.Spawn(prefab, transform.position, transform.rotation);
			obj.GetComponent<Powerup>().spawner = this;
		}

		[PunRPC]
		public void Destroy()
		{
			if (obj != null && obj.activeSelf)
				PoolManager.Despawn(obj);
		}

		// Brings the power-up back after its respawn time plus the given delay.
		public void SetRespawn(float delay)
		{
			CancelInvoke("Spawn");
			Invoke("Spawn", respawnTime + delay);
		}
	}
}
