/// <summary>
/// Base for writers that emit structured text through the inherited aayr, aayv, aazf, aazc, aazm,
/// aazo and aayo calls, over a StreamWrapper around the given stream. WriteCaption and WriteMetrics
/// fill in a CidSystemInfo's registry, ordering and supplement, with WriteCaption formatting
/// through the invariant culture. WriteTrailer and WriteEmptyBlock emit constant sequences.
/// WriteElement pairs a name with an operand as an ObjectReference. WriteChunks writes range pairs
/// in groups of at most 100, each opened with its count and followed by the same string: 250 ranges
/// give groups of 100, 100 and 50, and no ranges give one empty group of 0.
/// </summary>
internal abstract class ReportWriterBase : ObjectWriterBase
{
	protected ReportWriterBase(System.IO.Stream stream)
		: base(new StreamWrapper(stream, true), new DefaultTableCellPolicy())
	{
	}

	protected sealed override void WriteContentToken(ContentToken token)
	{
		throw new System.NotImplementedException();
	}

	protected sealed override void WriteDecodeContext(DecodeContext2 context)
	{
		throw new System.NotImplementedException();
	}

	protected void WriteCaption(string id, CidSystemInfo info)
	{
		aayr(ResourceStrings.GetString(-1864711773));
		aayr(ResourceStrings.GetString(-1864711807));
		aayr(ResourceStrings.GetString(-1864711713));
		aayr(string.Format(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.GetString(-1864712155), id));
		aayr(string.Format(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.GetString(-1864712188), id, info.GetRegistry(), info.GetOrdering(), info.GetSupplement()));
		aayr(ResourceStrings.GetString(-1864712092));
		aayr(ResourceStrings.GetString(-1864712099));
		aayo();
		return;
	}

	protected void WriteTrailer()
	{
		aazf(Utf8Sequence.FromString(ResourceStrings.GetString(-1864712118)));
		aazf(Utf8Sequence.FromString(ResourceStrings.GetString(-1864707430)));
		aayv(ResourceStrings.GetString(-1864711865));
		aayv(ResourceStrings.GetString(-1865398618));
		aayo();
		aayo();
		aazc(12);
		aayv(ResourceStrings.GetString(-1864711854));
		aayv(ResourceStrings.GetString(-1865398618));
		aayo();
		aayo();
		aayv(ResourceStrings.GetString(-1864711571));
		aayo();
		aayo();
		return;
	}

	protected void WriteEmptyBlock()
	{
		aayv(ResourceStrings.GetString(-1864711587));
		aayo();
		aayv(ResourceStrings.GetString(-1864712004));
		aayv(ResourceStrings.GetString(-1864711913));
		aazf(Utf8Sequence.FromString(ResourceStrings.GetString(-1864712019)));
		aayv(ResourceStrings.GetString(-1864711833));
		aayv(ResourceStrings.GetString(-1864711823));
		aayo();
		aayv(ResourceStrings.GetString(-1865398335));
		aayo();
		aayv(ResourceStrings.GetString(-1865398335));
		aayo();
		aayo();
		aayr(ResourceStrings.GetString(-1864712046));
		aayr(ResourceStrings.GetString(-1864712049));
		return;
	}

	protected void WriteMetrics(CidSystemInfo info)
	{
		aazf(Utf8Sequence.FromString(ResourceStrings.GetString(-1864711948)));
		aazc(3);
		aayv(ResourceStrings.GetString(-1864711854));
		aayv(ResourceStrings.GetString(-1864711925));
		aayv(ResourceStrings.GetString(-1865398618));
		aayo();
		WriteElement(Utf8Sequence.FromString(ResourceStrings.GetString(-1864711968)), ByteSequence.Parse(info.GetRegistry()));
		WriteElement(Utf8Sequence.FromString(ResourceStrings.GetString(-1864699612)), ByteSequence.Parse(info.GetOrdering()));
		WriteElement(Utf8Sequence.FromString(ResourceStrings.GetString(-1864711983)), CachedNumber.FromInt32(info.GetSupplement()));
		aayv(ResourceStrings.GetString(-1865398335));
		aayv(ResourceStrings.GetString(-1864711931));
		aayo();
		aayo();
	}

	protected void WriteElement(Utf8Sequence name, Operand value)
	{
		aazo(new ObjectReference(name, value));
		aayv(ResourceStrings.GetString(-1864711931));
		aayo();
		return;
	}

	protected void WriteChunks(BoundsRange[] ranges)
	{
		var gridColCount = ranges.Length;
		var j = System.Math.Min(gridColCount, 100);
		gridColCount -= j;
		aazc(j);
		aayv(ResourceStrings.GetString(-1864711517));
		aayo();
		foreach (var c in ranges)
		{
			aazm(c.minBounds, true, false);
			aazm(c.anxe, true, false);
			aayo();
			j--;
			if (j == 0 && gridColCount > 0)
			{
				j = System.Math.Min(gridColCount, 100);
				gridColCount -= j;
				aayv(ResourceStrings.GetString(-1864711425));
				aayo();
				aayo();
				aazc(j);
				aayv(ResourceStrings.GetString(-1864711517));
				aayo();
			}
		}
		aayv(ResourceStrings.GetString(-1864711425));
		aayo();
		aayo();
		return;
	}
}
