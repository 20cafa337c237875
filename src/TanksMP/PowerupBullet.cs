/*
 * Ammo pickup that gives amount rounds of bullet type bulletIndex, refused only when the player
 * already has exactly that count of that type.
 */
using UnityEngine;

namespace TanksMP
{
    public class PowerupBullet : Powerup
    {
        public int amount = 5;
        public int bulletIndex = 1;

        public override bool Apply(Player p)
        {
            int ammo = p.GetView().GetAmmo();
            int bullet = p.GetView().GetBullet();
            if (ammo == amount && bullet == bulletIndex) return false; // already maximum ammo

            p.GetView().SetAmmo(amount, bulletIndex);
            return true;
        }
    }
}
