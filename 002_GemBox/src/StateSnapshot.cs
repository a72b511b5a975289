/// <summary>
/// Mutable holder of version, weight, slant, size, ascent, descent and italic values plus an
/// optional offsets array, with ToString joining resolved label strings with the inherited anrr,
/// Rows and anrs and its own fields.
/// </summary>
internal sealed class StateSnapshot : ImageBlock
{
	public int Version;

	public int Revision;

	public int Weight;

	public int Slant;

	public int Width;

	public bool IsItalic;

	public int Ascent;

	public int Descent;

	public int Height;

	public int[] Offsets;

	public StateSnapshot()
	{
	}

	public override string ToString()
	{
		string text = ResourceStrings.ResolveString(1898355812) + anrr.ToString() + ResourceStrings.ResolveString(1898437281) + Rows.ToString() + ResourceStrings.ResolveString(1898355853) + anrs.ToString() + ResourceStrings.ResolveString(1898355847) + Width.ToString() + ResourceStrings.ResolveString(1898355884) + Height.ToString() + ResourceStrings.ResolveString(1898355875) + Ascent.ToString() + ResourceStrings.ResolveString(1898355910) + IsItalic.ToString() + ResourceStrings.ResolveString(1898355946) + Version.ToString() + ResourceStrings.ResolveString(1898355999) + Revision.ToString() + ResourceStrings.ResolveString(1898355980) + Weight.ToString() + ResourceStrings.ResolveString(1898355975) + Slant.ToString() + ResourceStrings.ResolveString(1898356026) + Descent.ToString();
		// A null Offsets array omits the list section entirely, while an empty array still writes
		// its opening and closing strings with nothing between.
		if (Offsets != null)
		{
			text += ResourceStrings.ResolveString(1898356010);
			for (int i = 0; i < Offsets.Length; i++)
			{
				text = text + ResourceStrings.ResolveString(1898437289) + Offsets[i].ToString();
			}
			text += ResourceStrings.ResolveString(1898356003);
		}
		return text;
	}
}
