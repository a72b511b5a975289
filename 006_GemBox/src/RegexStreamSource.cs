/*
 * A FlateDecodeFilter that decodes with reading enabled and finds its decoder range by matching a
 * regex against the holder's source. OpenStream seeks the source and wraps it in a SubStream,
 * starting from the cursor's sealed position. ValidateOffset runs the base check only once the
 * head has moved past that position.
 */
using System.IO;
using System.Text.RegularExpressions;

internal sealed class RegexStreamSource : FlateDecodeFilter
{
	private static readonly ReadContext _DecompressionOptions;
	private static readonly Regex DataStreamSteamEntry;

	internal RegexStreamSource(Stream stream) : base(null, stream, _DecompressionOptions)
	{
	}

	static RegexStreamSource()
	{
		ReadContext v = new();
		v.SetEnabled(true);
		_DecompressionOptions = v;
		DataStreamSteamEntry = RegexFactory.Create(ResourceStrings.GetString(-1864713123),
			RegexOptions.CultureInvariant | RegexOptions.ExplicitCapture);
	}

	protected override RangeInfo CreateDecoder()
	{
		return this.GetHolder().GetSource().MatchRange(DataStreamSteamEntry);
	}

	protected override DocumentHandle OpenStream()
	{
		SubStream stream = CreateSubStream(this.GetHolder().GetCursor().GetSealedAt(), this.GetHolder().GetSource().GetLength(), this.GetHolder());
		stream.Initialize();
		return stream;
	}

	protected override void ValidateOffset()
	{
		if (this.GetHolder().GetHead().GetPosition() > this.GetHolder().GetCursor().GetSealedAt())
			base.ValidateOffset();
	}

	private static SubStream CreateSubStream(long start, long length, ResourceHolder2 holder)
	{
		// A non-negative length seeks to start + length, for example 100 + 40 = 140, and a
		// negative length seeks to start itself.
		if (length >= 0)
			length += start;
		else
			length = start;

		holder.GetSource().Seek(length);
		return new SubStream(holder, LockState.Reading, false);
	}
}
