/*
 * A list of element lists whose ToString concatenates every entry's text, each followed by the
 * same resource separator, so an empty list prints as an empty string.
 */
using System.Collections.Generic;
using System.Numerics;
using GemBox;

#nullable restore

internal sealed class Contours : List<ElementList2>
{
	private Contours() { }

	public Contours(int capacity = 0) : base(capacity) { }

	public Contours(IEnumerable<ElementList2> points) : base(points) { }

	public override string ToString()
	{
		string text = string.Empty;
		foreach (var curve in this)
			text += curve + ResourceStrings.GetString(-1865241361);

		return text;
	}
}
