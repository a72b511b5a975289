/*
 * Plain store of six short values read through the IShortMetrics getters; each internal setter
 * writes one field, as noted on each.
 */
using System.Runtime.CompilerServices;

internal sealed class GridMetrics : IShortMetrics
{
	private short columnWidth;

	private short rowHeight;

	private short leftInset;

	private short topInset;

	private short rightInset;

	private short bottomInset;

	[SpecialName]
	public short ColumnWidth()
	{
		return columnWidth;
	}

	/// <summary>
	/// Sets the value that ColumnWidth returns.
	/// </summary>
	internal void SetMarginLeft(short value)
	{
		columnWidth = value;
	}

	[SpecialName]
	public short RowHeight()
	{
		return rowHeight;
	}

	/// <summary>
	/// Sets the value that RowHeight returns.
	/// </summary>
	internal void SetMarginRight(short value)
	{
		rowHeight = value;
	}

	[SpecialName]
	public short LeftInset()
	{
		return leftInset;
	}

	/// <summary>
	/// Sets the value that LeftInset returns.
	/// </summary>
	internal void SetMarginTop(short value)
	{
		leftInset = value;
	}

	[SpecialName]
	public short TopInset()
	{
		return topInset;
	}

	/// <summary>
	/// Sets the value that TopInset returns.
	/// </summary>
	internal void SetMarginBottom(short value)
	{
		topInset = value;
	}

	[SpecialName]
	public short RightInset()
	{
		return rightInset;
	}

	/// <summary>
	/// Sets the value that RightInset returns.
	/// </summary>
	internal void SetHeaderMargin(short value)
	{
		rightInset = value;
	}

	[SpecialName]
	public short BottomInset()
	{
		return bottomInset;
	}

	/// <summary>
	/// Sets the value that BottomInset returns.
	/// </summary>
	internal void SetFooterMargin(short value)
	{
		bottomInset = value;
	}
}
