/// <summary>
/// Abstract base holding four mutable integer edges. The parameterless constructor leaves all four
/// at zero, and ToString joins them with resource-resolved labels.
/// </summary>
internal abstract class IntBox
{
	public int Left;

	public int Top;

	public int Right;

	public int Bottom;

	public IntBox(int left, int top, int right, int bottom)
	{
		Left = left;
		Top = top;
		Right = right;
		Bottom = bottom;
	}

	public IntBox()
	{
	}

	public override string ToString()
	{
		return ResourceStrings.ResolveString(1898368848) + Left.ToString() + ResourceStrings.ResolveString(1898368843) + Top.ToString() + ResourceStrings.ResolveString(1898368895) + Right.ToString() + ResourceStrings.ResolveString(1898368881) + Bottom.ToString();
	}
}
