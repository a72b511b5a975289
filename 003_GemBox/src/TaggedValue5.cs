/*
 * Immutable triple of a position, a count and a chunk kind, with text output used for display.
 */
using System.Globalization;

internal readonly struct TaggedValue5
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly long offset;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int count;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly ChunkType kind;

	public TaggedValue5(long offset, int count, ChunkType kind)
	{
		this.offset = offset;
		this.count = count;
		this.kind = kind;
	}

	public long Offset()
	{
		return offset;
	}

	public int Count()
	{
		return count;
	}

	public ChunkType Kind()
	{
		return kind;
	}

	public override string ToString()
	{
		string text;
		// A kind defined in the enum prints its name and description between labels. An undefined
		// kind is printed as a tag string built from its numeric value.
		if (System.Enum.IsDefined(typeof(ChunkType), Kind()))
		{
			text = Kind().ToString() + StringTable.GetLabel(-535657552) + EnumHelper.GetDescription<ChunkType>(Kind()) + StringTable.GetLabel(-535621368);
		}
		else
		{
			text = FontTableTags.ToTagString((uint)Kind());
		}
		// A zero or negative count is left out of the text.
		if (Count() > 0)
		{
			text = text + StringTable.GetLabel(-535358140) + Count().ToString(CultureInfo.InvariantCulture);
		}
		return text;
	}
}
