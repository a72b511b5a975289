/*
 * Immutable record of one JPEG segment: its offset, its marker and its length, plus a readable
 * text form.
 */
using System.Diagnostics;
using System.Globalization;

internal readonly struct JpegSegment
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly long offset;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly JpegMarker target;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int count;

	public JpegSegment(long position, JpegMarker data, int length)
	{
		this.offset = position;
		this.target = data;
		this.count = length;
	}

	public long GetOffset()
	{
		return this.offset;
	}

	public JpegMarker GetTarget()
	{
		return this.target;
	}

	public int GetCount()
	{
		return this.count;
	}

	public override string ToString()
	{
		// Joins the marker's default enum text and the EnumFormatter text with separators taken
		// from the string table.
		var result = this.GetTarget().ToString() + StringTable.bvwc(-1060673207) + EnumFormatter.byjq<JpegMarker>(this.GetTarget()) + StringTable.bvwc(-1060702148);

		// The count part is appended only for a positive count, so a zero-length segment prints
		// without it.
		if (this.GetCount() > 0)
			result += StringTable.bvwc(-1060794254) + this.GetCount().ToString(CultureInfo.InvariantCulture);

		return result;
	}
}
