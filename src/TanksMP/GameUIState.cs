/*
 * Declares a game UI state enum whose only member is InGame.
 */
namespace TanksMP
{
	public enum GameUIState
	{
		InGame
	}
}
