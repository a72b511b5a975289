/*
 * Stores a layout key, lower and upper bounds and an index in a Region.
 */
namespace GemBox.Spreadsheet;

internal sealed partial class RegionHost
{
	internal partial struct Region
	{
		internal Region(LayoutKey key, int lower, int upper, int index)
		{
			ckud = key;
			ckue = lower;
			ckuf = upper;
			ckug = index;
		}
	}
}
