/*
 * Handles a bullet's trigger hits. Enemy shields absorb it, while friendly shields and players it
 * cannot affect let it pass. An affected player takes damage on the master client. Zombie attacks
 * also turn the target into a zombie and log the kill whenever the round time isn't
 * hideAndStopTime.
 */
using UnityEngine;

namespace TanksMP
{
	/// <summary>
	/// Bullet script apply damage to target.
	/// </summary>
	public class dmProjectileBullet : dmProjectileBase
	{
		// Check if bullet hit any target
		void OnTriggerEnter(Collider col)
		{
			if (!isThroughShield)
			{
				var shield = col.gameObject.GetComponent<ShieldScript>();
				if (shield != null)
				{
                    if(shield.ownerTeam != owner.GetPhotonView().GetTeam())
                    {
					    PoolManager.Despawn(gameObject);
                    }
					// A friendly shield returns without despawning, so the bullet flies on through
					// it.
					return;
				}
			}

			var player = col.gameObject.GetComponent<Player>();
			if (player)
			{
                if (!IsEffectiveForThisPlayer(player))
                {
                    return;
                }

				// Particle effects
				SpawnEffect();
				player.killedBy = owner;

				if (PhotonNetwork.isMasterClient)
				{
					// Damage target
					player.TakeDamage(this);

					if (isZombieAttack)
					{
                        if (PhotonNetwork.room.GetRoundTime() != dmTimeCode.hideAndStopTime)
                        {
                            owner.GetPhotonView().RPC("RPC_AddKillMsg", PhotonTargets.AllViaServer, (short)owner.GetPhotonView().viewID, (short)owner.GetPhotonView().GetTeam(), (short)player.gameObject.GetPhotonView().viewID, (short)player.GetView().GetTeam());
                            player.ChangeThisPlayerToZombie(true);
                            owner.GetPhotonView().AddKill(1);
                            player.GetView().AddDeath(1);
                        }
					}
				}
			}
			// Any other collider, or an affected player, despawns the bullet.
			PoolManager.Despawn(gameObject);
		}
	}
}
