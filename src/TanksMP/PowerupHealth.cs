/*
 * Health pickup that heals a fifth of maximum health, capped at the maximum, and is refused at
 * full health.
 */
using UnityEngine;

namespace TanksMP
{
    public class PowerupHealth : Powerup
    {
        public int amount = 5;

        public override bool Apply(Player p)
        {
            int health = p.GetView().GetHealth();
            // Recomputed on each call, so maxHealth 100 gives 20; health 90 then becomes 110 and
            // is capped to 100.
            amount = (int)((int)p.maxHealth * 0.2f);
            if (health == (int)p.maxHealth) return false; // already maximum health

            health += amount;
            health = Mathf.Clamp(health, health, (int)p.maxHealth);
            p.GetView().SetHealth(health);
            return true;
        }
    }
}
