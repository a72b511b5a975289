/*
 * Walks a character span one CodePoint at a time, starting from CodePoint.bemm(). MoveNext decodes
 * from the start of the remaining span with CodePoint.benu, slices off what it consumed and
 * returns false once nothing is consumed; GetEnumerator returns a copy, so foreach leaves the
 * original unchanged.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;

internal ref struct Tokenizer
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ReadOnlySpan<char> remaining;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CodePoint current;

	public Tokenizer(ReadOnlySpan<char> value)
	{
		this.remaining = value;
		this.current = default(CodePoint);
		this.SetCurrent(CodePoint.bemm());
	}

	public readonly CodePoint GetCurrent()
	{
		return current;
	}

	private void SetCurrent(CodePoint value)
	{
		this.current = value;
	}

	public Tokenizer GetEnumerator()
	{
		return this;
	}

	public bool MoveNext()
	{
		int limit;
		this.SetCurrent(CodePoint.benu(this.remaining, 0, out limit));
		this.remaining = this.remaining.Slice(limit);
		return limit > 0;
	}
}
