/*
 * Holds per-glyph advance widths and left side bearings, writes them as interleaved pairs followed
 * by any trailing bearings, and can produce a copy cut to fewer glyphs.
 */
using System;
using System.Collections.Generic;

internal sealed class HorizontalMetricsTable : ac
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal atz AdvanceWidths;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal al LeftSideBearings;
	public HorizontalMetricsTable() : base()
	{
	}
	internal static ac Create()
	{
		return new HorizontalMetricsTable();
	}
	public override uint Tag()
	{
		return 1752003704U;
	}
	protected override bool IsRequired()
	{
		return true;
	}
	public override System.Collections.Generic.IEnumerable<uint> EnumerateTags()
	{
		yield return 1751672161U;
		yield return 1835104368U;
	}
	/// <summary>
	/// Each of the first advanceWidths.Length glyphs takes 4 bytes (width plus bearing), and each
	/// remaining bearing takes 2. Example: 3 widths and 5 bearings give 12 + 4 = 16 bytes. The
	/// layout assumes there are at least as many bearings as widths.
	/// </summary>
	internal override uint WriteMetrics(jd writer, out System.Nullable<uint> checksum)
	{
		ushort[] advanceWidths = AdvanceWidths.pry;
		short[] leftSideBearings = LeftSideBearings.elm;
		writer.grk((uint)((advanceWidths.Length << 2) + ((leftSideBearings.Length - advanceWidths.Length) << 1)));
		for (int index = 0; index < advanceWidths.Length; index++)
		{
			writer.grn(advanceWidths[index]);
			writer.gro(leftSideBearings[index]);
		}
		for (int index = advanceWidths.Length; index < leftSideBearings.Length; index++)
		{
			writer.gro(leftSideBearings[index]);
		}
		checksum = null;
		return writer.grj();
	}
	internal override ac CreateMetricsSubset(System.Collections.Generic.ICollection<ushort> glyphIds)
	{
		return ejb();
	}
	internal override void ApplySubset(ac table, System.Collections.Generic.ICollection<ushort> glyphIds)
	{
	}
	/// <summary>
	/// Only arrays longer than count are cut, into new arrays by Array.Resize. Shorter arrays keep
	/// their existing atz or al object, which is then shared with this table. The source table
	/// itself is never changed.
	/// </summary>
	internal HorizontalMetricsTable TruncateTo(int count)
	{
		atz advanceWidths = AdvanceWidths;
		if (count < advanceWidths.pry.Length)
		{
			ushort[] widths = advanceWidths.pry;
			System.Array.Resize(ref widths, count);
			advanceWidths = new atz(widths);
		}
		var leftSideBearings = LeftSideBearings;
		if (count < leftSideBearings.elm.Length)
		{
			short[] bearings = leftSideBearings.elm;
			System.Array.Resize(ref bearings, count);
			leftSideBearings = new al(bearings);
		}
		return new HorizontalMetricsTable() { AdvanceWidths = advanceWidths, LeftSideBearings = leftSideBearings };
	}
}
