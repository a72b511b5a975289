/*
 * Describes a screening color space from a ViewFlags source and an array of TaggedPoint items,
 * with value equality.
 */
#pragma warning disable
using System;

internal sealed class ScreeningFilter : ColorSpaceBase, IEquatable<ScreeningFilter>
{
	/// <summary>
	/// Uses ColorProfileKind.Unknown when no profile kind is given.
	/// </summary>
	public ScreeningFilter(ViewFlags sorting, TaggedPoint[] keys) : this(sorting, keys, ColorProfileKind.Unknown)
	{
	}

	public ScreeningFilter(ViewFlags sorting, TaggedPoint[] keys, ColorProfileKind layout) : base(ArrayKind.Screening, layout)
	{
		// The source is stored unchecked; only a null items array throws.
		this.source = sorting;
		if (keys == null)
		{
			throw new ArgumentNullException(StringTable.GetLabel(-535575217));
		}
		this.items = keys;
	}

	public ViewFlags GetSource()
	{
		return this.source;
	}

	public TaggedPoint[] GetItems()
	{
		return this.items;
	}

	public override bool Equals(ColorSpaceBase other)
	{
		ScreeningFilter filter = other as ScreeningFilter;
		return filter != null && this.Equals(filter);
	}

	public bool Equals(ScreeningFilter other)
	{
		// Equal when the base parts match, the sources match and the items match element by
		// element in order.
		return other != null && (this == other || (base.Equals(other) && this.GetSource() == other.GetSource() && this.GetItems().AsSpan<TaggedPoint>().SequenceEqual(other.GetItems())));
	}

	public override bool Equals(object obj)
	{
		ScreeningFilter filter = obj as ScreeningFilter;
		return filter != null && this.Equals(filter);
	}

	public override int GetHashCode()
	{
		// Only the items' count enters the hash, which stays consistent because equal arrays have
		// equal lengths.
		return HashBuilder.Combine<ArrayKind, ViewFlags, int>(this.zym(), this.GetSource(), this.GetItems().Length);
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly ViewFlags source;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly TaggedPoint[] items;
}
