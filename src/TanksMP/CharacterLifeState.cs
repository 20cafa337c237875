/*
 * Declares three life states for a character: Alived, Dead and Invincible.
 */
namespace TanksMP
{
	public enum CharacterLifeState
	{
		Alived,
		Dead,
		Invincible
	}
}
