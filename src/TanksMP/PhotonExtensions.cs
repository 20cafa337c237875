/*
 * Wraps Photon custom properties in typed extension methods for rooms, players and photon views.
 * Room getters unbox the stored value by cast, so they need the key to be set; player getters go
 * through Get, which falls back to a default. Every setter sends a Hashtable holding only its own
 * keys, so the other properties stay as they are. Each Add reads the value this client currently
 * holds and writes back the sum. View methods pass through to the view's owner, so all views of
 * one player share its values.
 */
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace TanksMP
{
	/// <summary>
	/// Room and player custom properties. A view's values are those of its owner.
	/// A player's values read as 0 (team -1, no zombie) until set.
	/// </summary>
	public static class PhotonExtensions
	{
		/// <summary>
		/// The constants are the key strings themselves, so every client must read and write under
		/// the same text for values to meet.
		/// </summary>
		const string team = "team", order = "order", ping = "ping", kill = "kill", death = "death", assist = "assist";
		const string health = "health", shield = "shield", ammo = "ammo", bullet = "bullet", isZombie = "isZombie";
		const string character = "character", rifle = "rifle", pistol = "pistol", sniper = "sniper", hasInstantiate = "hasInstantiate";

		#region Room
		/// <summary>
		/// Throws when the key was never set or holds anything but a boxed int, since the cast
		/// unboxes directly with no fallback.
		/// </summary>
		static int GetInt(Room room, string key)
		{
			return (int)room.CustomProperties[key];
		}

		/// <summary>
		/// Sends a one-entry table, so the other room properties stay as they are.
		/// </summary>
		static void Set(Room room, string key, object value)
		{
			room.SetCustomProperties(new Hashtable() { { key, value } });
		}

		public static int GetMode(this Room room) { return GetInt(room, "GameMode"); }
		public static int GetMapNum(this Room room) { return GetInt(room, "MapNumber"); }

		public static int GetGameState(this Room room) { return GetInt(room, "GameState"); }
		public static void SetGameState(this Room room, int state) { Set(room, "GameState", state); }

		public static int GetTime(this Room room) { return GetInt(room, "time"); }
		public static void SetTime(this Room room, int time) { Set(room, "time", time); }
		/// <summary>
		/// Reads the time this client holds and sends the sum; e.g. time 30 and AddTime(-1) sends
		/// 29.
		/// </summary>
		public static void AddTime(this Room room, int add) { room.SetTime(room.GetTime() + add); }

		public static int GetRoundTime(this Room room) { return GetInt(room, "roundtime"); }
		public static void SetRoundTime(this Room room, int time) { Set(room, "roundtime", time); }
		public static void AddRoundTime(this Room room, int add) { room.SetRoundTime(room.GetRoundTime() + add); }

		public static int GetStartTime(this Room room) { return GetInt(room, "starttime"); }
		public static void SetStartTime(this Room room, int time) { Set(room, "starttime", time); }
		public static void AddStartTime(this Room room, int add) { room.SetStartTime(room.GetStartTime() + add); }

		// Players per team.
		public static int[] GetSize(this Room room) { return (int[])room.CustomProperties["size"]; }
		/// <summary>
		/// e.g. size {2,3} and AddSize(room, 0, -1) sends {1,3}.
		/// </summary>
		public static void AddSize(this Room room, int teamIndex, int add) { AddAt(room, "size", teamIndex, add); }

		// Points per team.
		public static int[] GetScore(this Room room) { return (int[])room.CustomProperties["score"]; }
		public static void AddScore(this Room room, int teamIndex) { AddAt(room, "score", teamIndex, 1); }

		/// <summary>
		/// Clones before changing, so the cached array is not edited in place and the new values
		/// reach the room only through Set; e.g. score {3,5} and AddScore(room, 1) sends {3,6}. An
		/// index outside the array throws.
		/// </summary>
		static void AddAt(Room room, string key, int index, int add)
		{
			int[] values = (int[])((int[])room.CustomProperties[key]).Clone();
			values[index] += add;
			Set(room, key, values);
		}
		#endregion

		#region PhotonPlayer
		/// <summary>
		/// Yields defaultValue when the key is absent or holds another type: a boxed long under an
		/// int key reads as the default.
		/// </summary>
		static T Get<T>(PhotonPlayer player, string key, T defaultValue)
		{
			object value;
			return player.CustomProperties.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}

		static void Set(PhotonPlayer player, string key, object value)
		{
			player.SetCustomProperties(new Hashtable() { { key, value } });
		}

		/// <summary>
		/// An unset value counts as 0, so the first AddKill(1) stores 1.
		/// </summary>
		static void Add(PhotonPlayer player, string key, int add)
		{
			Set(player, key, Get(player, key, 0) + add);
		}

		// The chosen team (0 or 1), -1 before a choice.
		public static int GetActualTeam(this PhotonPlayer player) { return Get(player, team, -1); }
		public static void SetTeam(this PhotonPlayer player, int teamIndex) { Set(player, team, teamIndex); }

		// The side a player fights for: the chosen team, but in the zombie mode 0 for humans and 1
		// for zombies (its round score, fog faction and kill-feed colour).
		public static int GetTeam(this PhotonPlayer player)
		{
			// Outside a room, outside the zombie mode, or before a team is chosen, the chosen team
			// comes back unchanged; e.g. zombie mode, team 0 and isZombie true gives 1. GetMode
			// needs the room's GameMode property to be set.
			int actual = player.GetActualTeam();
			if (actual == -1 || PhotonNetwork.room == null || PhotonNetwork.room.GetMode() != (int)GameMode.Zombie)
				return actual;
			return Get(player, isZombie, false) ? 1 : 0;
		}

		// Row on the team's dashboard, from 1.
		public static int GetOrder(this PhotonPlayer player) { return Get(player, order, 0); }
		public static void SetOrder(this PhotonPlayer player, int value) { Set(player, order, value); }

		public static int GetPing(this PhotonPlayer player) { return Get(player, ping, 0); }
		public static void SetPing(this PhotonPlayer player, int value) { Set(player, ping, value); }

		public static int GetKill(this PhotonPlayer player) { return Get(player, kill, 0); }
		public static int GetDeath(this PhotonPlayer player) { return Get(player, death, 0); }
		public static int GetAssist(this PhotonPlayer player) { return Get(player, assist, 0); }

		public static int GetHealth(this PhotonPlayer player) { return Get(player, health, 0); }
		public static int GetShield(this PhotonPlayer player) { return Get(player, shield, 0); }

		public static int GetCurrentCharacter(this PhotonPlayer player) { return Get(player, character, 0); }
		public static void SetCurrentCharacter(this PhotonPlayer player, int value) { Set(player, character, value); }
		public static void SetCurrentRifle(this PhotonPlayer player, int value) { Set(player, rifle, value); }
		public static void SetCurrentPistol(this PhotonPlayer player, int value) { Set(player, pistol, value); }
		public static void SetCurrentSniper(this PhotonPlayer player, int value) { Set(player, sniper, value); }

		// Values kept from an earlier match go; the chosen character and weapons stay.
		public static void Clear(this PhotonPlayer player)
		{
			// All keys go in one table, so they change in a single update; ping, which is not in
			// the table, also stays.
			player.SetCustomProperties(new Hashtable()
			{
				{ team, -1 }, { order, 0 }, { kill, 0 }, { death, 0 }, { assist, 0 }, { health, 0 }, { shield, 0 },
				{ ammo, 0 }, { bullet, 0 }, { isZombie, false }, { hasInstantiate, false },
			});
		}
		#endregion

		#region PhotonView
		public static int GetTeam(this PhotonView view) { return view.owner.GetTeam(); }
		public static int GetActualTeam(this PhotonView view) { return view.owner.GetActualTeam(); }
		public static int GetOrder(this PhotonView view) { return view.owner.GetOrder(); }
		public static string GetName(this PhotonView view) { return view.owner.NickName; }

		/// <summary>
		/// Reads the stored flag as it is, unlike GetTeam, which looks at it only in the zombie
		/// mode.
		/// </summary>
		public static bool GetIsZombie(this PhotonView view) { return Get(view.owner, isZombie, false); }
		public static void SetIsZombie(this PhotonView view, bool value) { Set(view.owner, isZombie, value); }

		public static int GetHealth(this PhotonView view) { return view.owner.GetHealth(); }
		public static void SetHealth(this PhotonView view, int value) { Set(view.owner, health, value); }
		public static int GetShield(this PhotonView view) { return view.owner.GetShield(); }
		public static void SetShield(this PhotonView view, int value) { Set(view.owner, shield, value); }

		public static int GetAmmo(this PhotonView view) { return Get(view.owner, ammo, 0); }
		public static int GetBullet(this PhotonView view) { return Get(view.owner, bullet, 0); }
		public static void SetAmmo(this PhotonView view, int amount, int bulletIndex)
		{
			// Amount and bullet index go in one table so they change together.
			view.owner.SetCustomProperties(new Hashtable() { { ammo, amount }, { bullet, bulletIndex } });
		}

		public static int GetKill(this PhotonView view) { return view.owner.GetKill(); }
		public static void SetKill(this PhotonView view, int value) { Set(view.owner, kill, value); }
		public static void AddKill(this PhotonView view, int add) { Add(view.owner, kill, add); }
		public static int GetDeath(this PhotonView view) { return view.owner.GetDeath(); }
		public static void AddDeath(this PhotonView view, int add) { Add(view.owner, death, add); }
		public static int GetAssist(this PhotonView view) { return view.owner.GetAssist(); }
		public static void AddAssist(this PhotonView view, int add) { Add(view.owner, assist, add); }

		public static int GetCurrentCharacter(this PhotonView view) { return view.owner.GetCurrentCharacter(); }
		public static void SetCurrentCharacter(this PhotonView view, int value) { view.owner.SetCurrentCharacter(value); }
		/// <summary>
		/// Weapon choices are set through the PhotonPlayer methods but read here, each 0 until set.
		/// </summary>
		public static int GetCurrentRifle(this PhotonView view) { return Get(view.owner, rifle, 0); }
		public static int GetCurrentPistol(this PhotonView view) { return Get(view.owner, pistol, 0); }
		public static int GetCurrentSniper(this PhotonView view) { return Get(view.owner, sniper, 0); }

		public static void SetHasInstantiate(this PhotonView view, bool value) { Set(view.owner, hasInstantiate, value); }
		#endregion
	}
}
