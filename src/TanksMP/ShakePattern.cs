/*
 * Declares three shake patterns: Horizontal, Vertical and Sphere.
 */
namespace TanksMP
{
	public enum ShakePattern
	{
		Horizontal,
		Vertical,
		Sphere
	}
}
