using UnityEngine;

namespace TanksMP
{
	/// <summary>
	/// Mine laid by a player: once armed, the first enemy touching it takes its damage.
	/// </summary>
	public class dmProjectileMine : dmProjectileBase
	{
		private bool isActivated;

		[PunRPC]
		void RPC_Activate(int ownerViewId, int damage, float lifetime)
		{
			PhotonView ownerView = PhotonView.Find(ownerViewId);
			if (ownerView == null)
				return;
			owner = ownerView.gameObject;
			this.damage = damage;
			isActivated = true;
			if (photonView.isMine)
				Invoke("DestroyMine", lifetime);
		}

		void OnTriggerEnter(Collider col)
		{
			if (!isActivated || owner == null)
				return;
			var player = col.gameObject.GetComponent<Player>();
			if (!player || !IsEffectiveForThisPlayer(player))
				return;

			SpawnEffect();
			player.killedBy = owner;
			// As with bullets, only the master applies the damage.
			if (PhotonNetwork.isMasterClient)
				player.TakeDamage(this);
			DestroyMine();
		}

		// Hidden at once everywhere; the owner also removes it from the network.
		public void DestroyMine()
		{
			if (!gameObject.activeSelf)
				return;
			gameObject.SetActive(false);
			if (photonView.isMine)
				DestroyPhotonObject();
		}
	}
}
