using UnityEngine;

namespace TanksMP
{
    public class PowerupHealth : Powerup
    {
        public int amount = 5;

        public override bool Apply(Player p)
        {
            int h = p.GetView().GetHealth();
            // Heals a fifth of max health, e.g. max 100 gives 20; this overwrites the Inspector
            // value.
            amount = (int)((int)p.maxHealth * 0.2f);
            if (h == (int)p.maxHealth) return false; // already maximum health

            h += amount;
            h = Mathf.Clamp(h, h, (int)p.maxHealth);
            p.GetView().SetHealth(h);
            return true;
        }
    }
}
