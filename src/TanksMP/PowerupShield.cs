/*
 * Shield pickup that sets the player's shield to amount, and is refused when the shield already
 * equals it.
 */
using UnityEngine;

namespace TanksMP
{
    public class PowerupShield : Powerup
    {
        public int amount = 3;

        public override bool Apply(Player p)
        {
            int shield = p.GetView().GetShield();
            if (shield == amount) return false; // already has shield

            p.GetView().SetShield(amount);
            return true;
        }
    }
}
