/// <summary>
/// Returns true when the inherited state is nonzero or when any of the first count stored values is
/// non-null and nonzero.
/// </summary>
internal class FixedSizeValue : GridBase
{

	public FixedSizeValue(int x, int y, byte flags) : base(x, y, flags)
	{
	}

	public virtual bool HasNonZeroValue()
	{
		if ((int)state != 0)
		{
			return true;
		}
		if (values != null)
		{
			for (int i = count - 1; i >= 0; i--)
			{
				if (values[i] != null && (int)values[i] != 0)
				{
					return true;
				}
			}
		}
		return false;
	}
}
