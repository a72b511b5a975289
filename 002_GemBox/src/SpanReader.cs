using System;
using System.Diagnostics;

/// <summary>
/// Code point reader over a char span; as a ref struct it must stay on the stack.
/// </summary>
internal ref struct SpanReader
{
#region NonPublicFields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ReadOnlySpan<char> jvw;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private CodePoint jvx;

#endregion

#region Constructors

	public SpanReader(ReadOnlySpan<char> text)
	{
		this.jvw = text;
		this.jvx = default;
		// Current holds an empty code point until the first MoveNext.
		this.SetCurrent(CodePoint.CreateEmpty());
	}

#endregion

#region Methods

	/// <summary>
	/// Tries to parse next code point.
	/// </summary>
	/// <returns>true if parse is successfull.</returns>
	public bool MoveNext()
	{
		int c;
		this.SetCurrent(CodePoint.Decode(this.jvw, 0, out c));
		// Consumes the number of chars the decoded point used, one or two.
		this.jvw = this.jvw.Slice(c);
		// False once nothing more decodes; Current then holds whatever Decode returned for that
		// call.
		return c > 0;
	}

	private void SetCurrent(CodePoint d)
	{
		this.jvx = d;
	}

#endregion

#region Properties

	/// <summary>
	/// Returns a copy of this <see cref="SpanReader"/> struct to enumerate.
	/// </summary>
	public SpanReader GetEnumerator()
	{
		// Returns a copy, so foreach advances the copy and leaves this reader where it was.
		return this;
	}

	/// <summary>
	/// Gets the current element.
	/// </summary>
	public readonly CodePoint Current()
	{
		return this.jvx;
	}

#endregion
}
