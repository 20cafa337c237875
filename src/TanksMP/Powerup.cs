using UnityEngine;

namespace TanksMP
{
	// Base class for powerups, specific powerups override the Apply method

	public class Powerup : MonoBehaviour 
	{
		public AudioClip useClip;

		// Used by the ObjectSpawner class
		[HideInInspector] public ObjectSpawner spawner;

		void Start()
		{
			// Stores itself in the ObjectSpawner
			spawner.obj = gameObject;
		}

		/// <summary>
		/// Runs on every client that sees the touch, but only the master client decides, so each
		/// pickup is consumed once.
		/// </summary>
		void OnTriggerEnter(Collider col)
		{
			// Only the MasterClient should handle this
			if (!PhotonNetwork.isMasterClient) return;

			// Checks whether a Player has entered the trigger
			var player = col.gameObject.GetComponent<Player>();
			// Despawn goes through the spawner's RPC to all clients, so every copy disappears
			// together.
			if (Apply(player)) // if the effect gets applied correctly, despawn
				spawner.photonView.RPC("Destroy", PhotonTargets.All);
		}

		// to be overriden by specific Powerup classes
		public virtual bool Apply(Player p)
		{
			return false;
		}

		/// <summary>
		/// Plays the use sound where the pickup stood, then passes 0 to SetRespawn.
		/// </summary>
		void OnDespawn()
		{
			// Sound
			if (useClip)
				AudioManager.Play3D(useClip, transform.position, 0f);

			// Notifies the ObjectSpawner that it got destroyed
			spawner.SetRespawn(0f);
		}
	}
}
