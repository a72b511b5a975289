/*
 * Read-only pair of a FontMetrics2 element and its RectF bounds, with a labelled ToString for
 * debugging.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal readonly struct ElementLocation
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly FontMetrics2 element;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly RectF location;

	public ElementLocation(FontMetrics2 element, in RectF location)
	{
		this.element = element;
		this.location = location;
	}

	public FontMetrics2 GetElement()
	{
		return this.element;
	}

	public RectF GetLocation()
	{
		return this.location;
	}

	/// <summary>
	/// Joins both parts' string forms with fixed labels and a trailing resource string.
	/// </summary>
	public override string ToString()
	{
		return "Node = " + this.GetElement() + ", Attrs = " + this.GetLocation() + ResourceStrings.GetString(-1865223385);
	}
}
