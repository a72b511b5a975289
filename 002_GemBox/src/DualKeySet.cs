/*
 * Pairs two GlyphSubstitution tables read from the same reader, one from each sequence, with
 * horizontal built before vertical. The getters return the stored values.
 */
using System.Diagnostics;

internal readonly struct DualKeySet
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly GlyphSubstitution horizontal;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly GlyphSubstitution vertical;

	public DualKeySet(ByteReader reader, Sequence horizontalSequence, Sequence verticalSequence)
	{
		horizontal = new GlyphSubstitution(reader, horizontalSequence);
		vertical = new GlyphSubstitution(reader, verticalSequence);
	}

	public GlyphSubstitution GetHorizontal()
	{
		return horizontal;
	}

	public GlyphSubstitution GetVertical()
	{
		return vertical;
	}
}
