/*
 * Parses the hex string at each dmColor's index, so the array must follow the enum order.
 */
using UnityEngine;

namespace TanksMP
{
	public enum dmColor
	{
		blue,
		red
	}

	public static class dmHexColors
	{
		private static readonly string[] hex = { "#3C8CFF", "#FF4646" };

		public static Color GetColor(dmColor c)
		{
			Color color;
			ColorUtility.TryParseHtmlString(hex[(int)c], out color);
			return color;
		}
	}
}
