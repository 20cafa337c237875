namespace TanksMP
{
	// Room property "GameState": one ordered scale, read with ==, > and <=.
	public static class GameStateForMaster
	{
		public const int WaitForGameStartCondition = 0;
		public const int SayGameStart = 1;
		public const int Playing = 2;
		public const int GameResult = 3;
		public const int GameOver = 4;
	}

	public static class RpcGameState
	{
		// Up to here no damage is dealt: the match has not begun.
		public const int RoundLoading = GameStateForMaster.SayGameStart;
	}

	public static class dmGameState
	{
		public static class State
		{
			// The room is still filling up.
			public const int READY = GameStateForMaster.WaitForGameStartCondition;
		}
	}
}
