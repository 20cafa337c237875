/*
 * Holds constant key strings with a common TM_ prefix for player name, network mode, server
 * address, music, volume, game recording and active tank.
 */
namespace TanksMP
{
	public class PrefsKeys
	{
		public const string playerName = "TM_playerName";
		public const string networkMode = "TM_networkMode";
		public const string serverAddress = "TM_serverAddress";
		public const string playMusic = "TM_playMusic";
		public const string appVolume = "TM_appVolume";
		public const string recordGame = "TM_recordGame";
		public const string activeTank = "TM_activeTank";
	}
}
