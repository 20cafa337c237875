namespace TanksMP
{
	// Room property "GameMode": 0 is deathmatch, 1 the zombie mode (played with fog of war).
	public enum GameMode
	{
		Debug = 0,
		Zombie = 1
	}

	public static class dmGameMode
	{
		public static class Mode
		{
			public const int NORMAL = 0;
			public const int FOG_OF_WAR = 1;
		}
	}
}
