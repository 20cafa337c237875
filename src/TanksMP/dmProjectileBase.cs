using UnityEngine;

namespace TanksMP
{
	/// <summary>
	/// Base class for all projectile scripts.
	/// </summary>
	public abstract class dmProjectileBase : Photon.MonoBehaviour
	{
		#region PUBLIC FIELDS

		/// <summary>
		/// Speed of projectile.
		/// </summary>
		public float speed = 10f;
		/// <summary>
		/// Damage from this bullet.
		/// </summary>
		public int damage = 3;

		/// <summary>
		/// Delay before despawning (in case bullet doesn't hit any target).
		/// </summary>
		public float despawnDelay = 1f;

		public AudioClip hitClip;                   // When hit some solid object
		public AudioClip explosionClip;             // Exlposion

		// Particle effects
		public GameObject hitFX;                    // When hit someone
		public GameObject explosionFX;              // For explosive projectile

		#endregion

		#region SHIELD
		/// <summary>
		/// When true, shields are ignored and the bullet goes on to hit players behind them.
		/// </summary>
		public bool isThroughShield;
		#endregion

		#region PROTECTED FIELDS
		#region DM STANDARD
		public ProjectileType type;
		protected Rigidbody myRigidbody;
		protected SphereCollider sphereCol;
		#endregion

		#region MY OWN
		[HideInInspector]
		public GameObject owner;
		public bool isZombieAttack;
		#endregion
		#endregion

		/// <summary>
		/// Getting required components
		/// </summary>
		void Awake()
		{
			myRigidbody = GetComponent<Rigidbody>();
			sphereCol = GetComponent<SphereCollider>();
		}

		void OnSpawn()
		{
			// Despawn is scheduled on every spawn. With speed 10 and despawnDelay 1, a missed
			// bullet travels about 10 units before returning to the pool.
			myRigidbody.velocity = speed * transform.forward;
			PoolManager.Despawn(gameObject, despawnDelay);
		}

		/// <summary>
		/// Used by e.g. shield to despawn bullet (no effects)
		/// </summary>
		public void DespawnBullet()
		{
			PoolManager.Despawn(gameObject, 0);
		}

		protected void DestroyPhotonObject()
		{
			PhotonNetwork.Destroy(photonView);
		}

		void OnDespawn()
		{
			// Explosion effects play on every despawn, whether the bullet hit something or timed
			// out.
			if (explosionFX)
			{
				PoolManager.Spawn(explosionFX, transform.position, transform.rotation);
			}
			if (explosionClip)
			{
				AudioManager.Play3D(explosionClip, transform.position, 0.0f);
			}

			// Fix for rigidbody error when object is being spawned again
			myRigidbody.velocity = Vector3.zero;
			myRigidbody.angularVelocity = Vector3.zero;
		}

		/// <summary>
		/// Playing hit effect for projectile.
		/// </summary>
		protected void SpawnEffect()
		{
			if (hitFX)
			{
				PoolManager.Spawn(hitFX, transform.position, Quaternion.identity);
			}
			if (hitClip)
			{
				AudioManager.Play3D(hitClip, transform.position, 0.0f);
			}
		}

		/// <summary>
		/// 플레이어 객체에 대하여 이 총탄이 유효한지 판정합니다.
		/// <para>PhotonView에서 팀을 얻어오는 로직으로 인하여 로직 처리에 주의합니다.</para>
		/// </summary>
		/// <param name="player">총탄의 충돌 대상</param>
		protected bool IsEffectiveForThisPlayer(Player player)
		{
			// 주인에게는 유효하지 않음.
			if (player.gameObject == owner)
			{
				return false;
			}
			// 생존상태가 아닌 상대에게도 유효하지 않음.
			if (player.charState == CharacterLifeState.Invincible)
			{
				return false;
			}
			// 발사자와 같은 팀에게도 유효하지 않음.
			if (player.GetView().GetTeam() == owner.GetComponent<Player>().GetView().GetTeam())
			{
				return false;
			}
			return true;
		}
	}
}
