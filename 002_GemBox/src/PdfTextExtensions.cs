/*
 * Lays text out through a bbh wrapper and returns builder for chaining.
 */
using System;

internal static class PdfTextExtensions
{
	public static IPathBuilder WriteText(this IPathBuilder builder, ReadOnlySpan<char> text, LayoutRequest2 request)
	{
		new bbh(builder).wmm(text, request);
		return builder;
	}
}
