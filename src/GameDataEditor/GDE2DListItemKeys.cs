/*
 * Static string keys naming the items of two 2D lists.
 */
namespace GameDataEditor
{
	using System.Collections.Generic;
	
	public class GDE2DListItemKeys
	{
		public GDE2DListItemKeys() { }

		// 2D List Item Keys
		public static string TwoDList_DevItem = "DevItem";
		public static string TwoDListCustom_custom = "custom";
	}

}
