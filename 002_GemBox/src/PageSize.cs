/*
 * Immutable pair of non-negative doubles, read back as width from left and height from right, with
 * value equality and a comma-separated text form.
 */
using System;
using System.Diagnostics;

internal struct PageSize : IEquatable<PageSize>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double left;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double right;

	public PageSize(double left, double right)
	{
		// A negative value throws, while zero is accepted.
		if (left < 0D)
			throw new ArgumentOutOfRangeException(nameof(left), FormatHelpers.FormatField(0));
		if (right < 0D)
			throw new ArgumentOutOfRangeException(nameof(right), FormatHelpers.FormatField(0));

		this.left = left;
		this.right = right;
	}

	public readonly double GetWidth() => left;

	public readonly double GetHeight() => right;

	public bool Equals(PageSize other) => left == other.left && right == other.right;

	public override bool Equals(object? obj) => obj is PageSize size && Equals(size);

	public override int GetHashCode() => HashCode.Combine(GetWidth().GetHashCode(), GetHeight().GetHashCode());

	/// <summary>
	/// The null provider uses the current culture. For example, 595 and 842 give "595, 842".
	/// </summary>
	public override string ToString() => string.Format(null, "{0}, {1}", GetWidth(), GetHeight());
}
