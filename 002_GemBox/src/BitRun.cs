/*
 * Describes a run of identical signed-byte values inside an ArrayView: the value, where the run
 * starts, how long it is, and whether the value is even or odd. Split walks the view once and
 * yields the maximal runs of equal values in order, so the runs tile the view without gaps.
 * Equality and hashing cover every field, including the derived end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal readonly struct BitRun : IEquatable<BitRun>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly TokenType kind;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int value;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int start;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly int length;

	public BitRun(TokenType blocktype, int code, int index, int length)
	{
		this.kind = blocktype;
		this.value = code;
		this.start = index;
		this.length = length;
	}

	public TokenType GetKind()
	{
		return this.kind;
	}

	public int GetValue()
	{
		return this.value;
	}

	public int GetStart()
	{
		return this.start;
	}

	public int GetLength()
	{
		return this.length;
	}

	public int GetEnd()
	{
		return this.GetStart() + this.GetLength();
	}

	public static bool operator ==(BitRun lhs, BitRun rhs)
	{
		return lhs.Equals(rhs);
	}

	public static bool operator !=(BitRun lhs, BitRun rhs)
	{
		return !(lhs == rhs);
	}

	public override string ToString()
	{
		return $"{this.GetStart()}{ResourceStrings.ResolveString(1898425907)}{this.GetEnd()}{ResourceStrings.ResolveString(1898425907)}{this.GetKind()}";
	}

	public static IEnumerable<BitRun> Split(ArrayView<sbyte> in_buffer)
	{
		// This guard is needed before element 0 is read below, because an empty view has no
		// element 0 and produces no runs.
		if (in_buffer.GetLength() == 0)
			yield break;

		int index = 0;
		sbyte code = in_buffer[0];
		// Each change of value closes the run in progress. For [2, 2, 5] the loop yields (Even, 2,
		// start 0, length 2), and the final run (Odd, 5, start 2, length 1) is yielded after the
		// loop.
		for (int index_count = 1; index_count < in_buffer.GetLength(); index_count++)
		{
			if (in_buffer[index_count] == code)
				continue;

			// The low-bit test also works for negative values in two's complement, so -3 is Odd
			// and -4 is Even.
			TokenType blocktype = (code & 1) == 0 ? TokenType.Even : TokenType.Odd;
			yield return new BitRun(blocktype, code, index, index_count - index);
			code = in_buffer[index_count];
			index = index_count;
		}

		// The loop only emits a run when the value changes, so the last run is always emitted
		// here; a one-element view yields a single run of length 1.
		TokenType last_type = (code & 1) == 0 ? TokenType.Even : TokenType.Odd;
		yield return new BitRun(last_type, code, index, in_buffer.GetLength() - index);
	}

	public override bool Equals(object obj)
	{
		if (obj is BitRun)
		{
			BitRun other = (BitRun) obj;
			return this.Equals(other);
		}

		return false;
	}

	public bool Equals(BitRun other)
	{
		return this.GetKind() == other.GetKind() &&
		       this.GetValue() == other.GetValue() &&
		       this.GetStart() == other.GetStart() &&
		       this.GetLength() == other.GetLength() &&
		       this.GetEnd() == other.GetEnd();
	}

	public override int GetHashCode()
	{
		return HashCode.Combine<TokenType, int, int, int, int>(this.GetKind(), this.GetValue(), this.GetStart(), this.GetLength(), this.GetEnd());
	}
}
