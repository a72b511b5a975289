/*
 * Exposes integer bounds, an origin, four margins and orientation, plus a range check.
 */
using System.Runtime.CompilerServices;

internal interface TreeValue
{
	int GetMinX();

	int GetMinY();

	int GetMaxX();

	int GetMaxY();

	int GetOriginX();

	int GetOriginY();

	int GetLeftMargin();

	int GetRightMargin();

	int GetTopMargin();

	int GetBottomMargin();

	bool IsLandscape();

	/// <summary>
	/// Takes the value to check first, followed by the start and end of the range.
	/// </summary>
	bool IsInRange(int value, int start, int end);
}
