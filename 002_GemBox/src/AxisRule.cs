/*
 * Holds a condition format code, an axis index and two coordinate ranges, one per axis, all copied
 * unchanged from the constructor. ToString builds a text from resource strings, with a prefix
 * chosen by the format code and the six numbers appended after it.
 */
using System;

internal sealed class AxisRule
{
	public int ConditionFormat;
	public int AxisIndex;
	public int StartX;
	public int EndX;
	public int StartY;
	public int EndY;

	public AxisRule(int conditionFormat, int firstAxisIndex, int firstAxisFilterStartCoordinate, int firstAxisFilterEndCoordinate, int secoundAxisFilterStartCoordinate, int secoundAxisFilterEndCoordinate)
	{
		ConditionFormat = conditionFormat;

		AxisIndex = firstAxisIndex;
		StartX = firstAxisFilterStartCoordinate;
		EndX = firstAxisFilterEndCoordinate;

		StartY = secoundAxisFilterStartCoordinate;
		EndY = secoundAxisFilterEndCoordinate;
	}

	public override string ToString()
	{
		string t = ResourceStrings.ResolveString(1898355177);

		switch (ConditionFormat)
		{
			case 0:
				t += ResourceStrings.ResolveString(1898356254);
				break;

			case 1:
				t += ResourceStrings.ResolveString(1898356236);
				break;

			case 2:
				t += ResourceStrings.ResolveString(1898356224);
				break;

			// Codes 3 and 4 produce the same text.
			case 3:
			case 4:
				t += ResourceStrings.ResolveString(1898356272);
				break;

			// The constructor does not check the code, so a code outside 0 to 4 only fails here,
			// when the rule is formatted.
			default:
				throw new InvalidOperationException(ResourceStrings.ResolveString(1898356257));
		}

		// The numbers are appended in the order AxisIndex, StartX, EndX, StartY, EndY, with some
		// separators reused between the pairs.
		t += ResourceStrings.ResolveString(1898356288) + AxisIndex.ToString() + ResourceStrings.ResolveString(1898408509) + StartX.ToString() + ResourceStrings.ResolveString(1898437567);
		t += ResourceStrings.ResolveString(1898356342) + EndX.ToString() + ResourceStrings.ResolveString(1898408509) + StartY.ToString() + ResourceStrings.ResolveString(1898437567);
		t += ResourceStrings.ResolveString(1898356331) + EndY.ToString();

		return t;
	}
}
