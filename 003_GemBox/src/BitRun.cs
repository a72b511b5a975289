/// <summary>
/// Immutable record of one run of equal sbyte values: its start, its length, the value itself, and
/// a direction taken from that value's parity. GetRuns scans a sequence and yields the runs in
/// order, so consecutive runs abut and together cover every element. Equality and hashing compare
/// every stored field plus the derived end.
/// </summary>
internal readonly struct BitRun : System.IEquatable<BitRun>
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly PackedCategory bitValue;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int symbol;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int start;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly int length;

	public BitRun(PackedCategory a, int b, int c, int d)
	{
		bitValue = a;
		symbol = b;
		start = c;
		length = d;
	}

	public PackedCategory GetBitValue()
	{
		return bitValue;
	}

	public int GetSymbol()
	{
		return symbol;
	}

	public int GetStart()
	{
		return start;
	}

	public int GetLength()
	{
		return length;
	}

	/// <summary>
	/// Exclusive end: a run with start 2 and length 3 ends at 5, which is where the next run from
	/// GetRuns starts.
	/// </summary>
	public int GetEnd()
	{
		return GetStart() + GetLength();
	}

	public static bool operator ==(BitRun a, BitRun b)
	{
		return a.Equals(b);
	}

	public static bool operator !=(BitRun a, BitRun b)
	{
		return !(a == b);
	}

	public override string ToString()
	{
		System.Runtime.CompilerServices.DefaultInterpolatedStringHandler a = new System.Runtime.CompilerServices.DefaultInterpolatedStringHandler(6, 3);
		a.AppendFormatted(GetStart());
		a.AppendLiteral(StringTable.GetLabel(-535592752));
		a.AppendFormatted(GetEnd());
		a.AppendLiteral(StringTable.GetLabel(-535592752));
		a.AppendFormatted(GetBitValue());
		return a.ToStringAndClear();
	}

	public static System.Collections.Generic.IEnumerable<BitRun> GetRuns(ffl<sbyte> a)
	{
		// An empty sequence yields no runs at all, rather than one zero-length run.
		if (a.baag() == 0)
		{
			yield break;
		}
		int c = 0;
		sbyte d = a[0];
		PackedCategory e;
		// A run is emitted only when the value changes. Even values map to LeftToRight and odd
		// ones to RightToLeft, so [0,0,1,1,1,2] yields (LeftToRight,0,0,2) and then
		// (RightToLeft,1,2,3) inside this loop.
		for (int i = 1; i < a.baag(); i++)
		{
			if (a[i] != d)
			{
				e = ((d & 1) == 0) ? PackedCategory.LeftToRight : PackedCategory.RightToLeft;
				yield return new BitRun(e, d, c, i - c);
				c = i;
				d = a[i];
			}
		}
		// The last run never meets a change inside the loop, so it is emitted here and reaches to
		// the end of the sequence; in the example this is (LeftToRight,2,5,1).
		e = ((d & 1) == 0) ? PackedCategory.LeftToRight : PackedCategory.RightToLeft;
		yield return new BitRun(e, d, c, a.baag() - c);
	}

	public override bool Equals(object a)
	{
		if (a is BitRun)
		{
			BitRun other = (BitRun)a;
			return Equals(other);
		}
		return false;
	}

	public bool Equals(BitRun a)
	{
		return GetBitValue() == a.GetBitValue() && GetSymbol() == a.GetSymbol() && GetStart() == a.GetStart() && GetLength() == a.GetLength() && GetEnd() == a.GetEnd();
	}

	public override int GetHashCode()
	{
		return HashBuilder.Combine(GetBitValue(), GetSymbol(), GetStart(), GetLength(), GetEnd());
	}
}
