/// <summary>
/// Writer over a stream wrapped in a LookaheadStream that writes one indirect object at a given
/// position inside two nested scopes; the dictionary hook throws NotSupportedException.
/// </summary>
internal sealed class StreamArchiveWriter : aqw
{
	internal StreamArchiveWriter(System.IO.Stream a, gkb b)
		: base(new LookaheadStream(a, true), b)
	{
	}

	protected override ExpressionBase __nffd16fc81a0618efaea701a3(PdfDictionary2 a)
	{
		throw new System.NotSupportedException();
	}

	internal void WriteEntry(long a, PdfIndirectObject b)
	{
		using (aqw.aqx objectScope = wdn(b))
		{
			using (aqw.aqy offsetScope = wdo(a))
			{
				wdl(b, wdm(b, false));
			}
		}
	}
}
