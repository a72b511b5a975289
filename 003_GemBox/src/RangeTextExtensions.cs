/*
 * Writes styled text to a path sink through a new fvw and returns the same sink, so calls can be
 * chained.
 */
using System;

internal static class RangeTextExtensions
{
	public static IPathSink AppendText(this IPathSink sink, ReadOnlySpan<char> text, TextStyle2 style)
	{
		new fvw(sink).bdya(text, style);
		return sink;
	}
}
