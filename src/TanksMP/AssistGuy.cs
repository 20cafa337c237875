using UnityEngine;

namespace TanksMP
{
	// A recent attacker of a player, credited with an assist while time (tenths of a second) lasts.
	public class AssistGuy
	{
		public GameObject assister;
		public int time;

		public AssistGuy(GameObject assister, int time)
		{
			this.assister = assister;
			this.time = time;
		}
	}
}
