/*
 * Declares the five missile kinds and the two projectile kinds as enums.
 */
namespace TanksMP
{
	public enum MissileType
	{
		normal,
		powerShot,
		energyBall,
		laser,
		ironCannon
	}

	public enum ProjectileType
	{
		NormalProjectile,
		ContinuousDamage
	}
}
