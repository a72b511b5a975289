/*
 * Computes layout rectangles and per-glyph run rectangles for text. Every public entry turns a
 * string into a span, asks GlyphSource for the glyph list under the request, takes the request's
 * scale factor, and passes both to one of the internal workers. The three bounds workers measure
 * in different ways: GetLayoutBoundsWithOffset uses advances and em and scale extents,
 * GetLayoutBounds unions each glyph's ComputeBounds, and GetLayoutBoundsTrimmed measures that
 * union from the first glyph's origin. The three Try workers build one GlyphRun2 per glyph, tagged
 * with its typeface name, and report whether any run has positive width or height. No state is
 * shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

internal static class GlyphLayout2
{
	/// <summary>
	/// A null string becomes an empty span through AsSpan, so the result then depends only on what
	/// GlyphSource returns for empty text.
	/// </summary>
	public static Rect2 GetGlyphBoundsFromText(string text, LayoutRequest2 sizeOptions)
	{
		return GlyphLayout2.GetGlyphBoundsFromSpan(text.AsSpan(), sizeOptions);
	}

	public static Rect2 GetGlyphBoundsFromSpan(ReadOnlySpan<char> text, LayoutRequest2 sizeOptions)
	{
		return GlyphLayout2.GetLayoutBoundsWithOffset(GlyphSource.GetGlyphs(text, sizeOptions), sizeOptions.GetScaleFactor());
	}

	public static Rect2 GetGlyphBoundsScaledFromText(string text, LayoutRequest2 sizeOptions)
	{
		return GlyphLayout2.GetGlyphBoundsScaledFromSpan(text.AsSpan(), sizeOptions);
	}

	public static Rect2 GetGlyphBoundsScaledFromSpan(ReadOnlySpan<char> text, LayoutRequest2 sizeOptions)
	{
		return GlyphLayout2.GetLayoutBoundsTrimmed(GlyphSource.GetGlyphs(text, sizeOptions), sizeOptions.GetScaleFactor());
	}

	public static Rect2 GetGlyphRunBoundsFromText(string text, LayoutRequest2 sizeOptions)
	{
		return GlyphLayout2.GetGlyphRunBoundsFromSpan(text.AsSpan(), sizeOptions);
	}

	public static Rect2 GetGlyphRunBoundsFromSpan(ReadOnlySpan<char> text, LayoutRequest2 sizeOptions)
	{
		return GlyphLayout2.GetLayoutBounds(GlyphSource.GetGlyphs(text, sizeOptions), sizeOptions.GetScaleFactor());
	}

	public static bool TryGetGlyphRunsFromText(string text, LayoutRequest2 sizeOptions, out ReadOnlySpan<GlyphRun2> glyphBounds)
	{
		return GlyphLayout2.TryGetGlyphRunsFromSpan(text.AsSpan(), sizeOptions, out glyphBounds);
	}

	public static bool TryGetGlyphRunsFromSpan(ReadOnlySpan<char> text, LayoutRequest2 sizeOptions, out ReadOnlySpan<GlyphRun2> glyphBounds)
	{
		return GlyphLayout2.TryGetGlyphRuns(GlyphSource.GetGlyphs(text, sizeOptions), sizeOptions.GetScaleFactor(), out glyphBounds);
	}

	public static bool TryGetUnderlineRunsFromText(string text, LayoutRequest2 sizeOptions, out ReadOnlySpan<GlyphRun2> glyphBounds)
	{
		return GlyphLayout2.TryGetUnderlineRunsFromSpan(text.AsSpan(), sizeOptions, out glyphBounds);
	}

	public static bool TryGetUnderlineRunsFromSpan(ReadOnlySpan<char> text, LayoutRequest2 sizeOptions, out ReadOnlySpan<GlyphRun2> glyphBounds)
	{
		return GlyphLayout2.TryGetUnderlineRuns(GlyphSource.GetGlyphs(text, sizeOptions), sizeOptions.GetScaleFactor(), out glyphBounds);
	}

	public static bool TryGetStrikeRunsFromText(string text, LayoutRequest2 sizeOptions, out ReadOnlySpan<GlyphRun2> glyphBounds)
	{
		return GlyphLayout2.TryGetStrikeRunsFromSpan(text.AsSpan(), sizeOptions, out glyphBounds);
	}

	public static bool TryGetStrikeRunsFromSpan(ReadOnlySpan<char> text, LayoutRequest2 sizeOptions, out ReadOnlySpan<GlyphRun2> glyphBounds)
	{
		return GlyphLayout2.TryGetStrikeRuns(GlyphSource.GetGlyphs(text, sizeOptions), sizeOptions.GetScaleFactor(), out glyphBounds);
	}

	public static int CountVisibleGlyphs(string text, LayoutRequest2 sizeOptions)
	{
		return GlyphLayout2.CountVisibleGlyphsInSpan(text.AsSpan(), sizeOptions);
	}

	public static int CountVisibleGlyphsInSpan(ReadOnlySpan<char> text, LayoutRequest2 sizeOptions)
	{
		// Counts the glyphs for which IsBold returns true, so an empty glyph list gives zero.
		IReadOnlyList<GlyphRunInfo> source = GlyphSource.GetGlyphs(text, sizeOptions);
		return source.Count(glyph => glyph.IsBold());
	}

	/// <summary>
	/// Folds each glyph's advance position and far edge into running extents, then scales the
	/// spanned size and rounds each dimension up; the far edge is the advance plus em size
	/// horizontally and the advance plus scale vertically. The result always sits at 0,0 and only
	/// its size carries information. Example: advances (0,0) and (10,0), em size 8, scale 12 and
	/// factor 0.5 give extents 0..18 by 0..12, so the size is 9 by 6.
	/// </summary>
	internal static Rect2 GetLayoutBoundsWithOffset(IReadOnlyList<GlyphRunInfo> glyphs, float scaleFactor)
	{
		Rect2 result;
		// Empty input must not reach the loop, because the untouched MaxValue and MinValue seeds
		// would produce a meaningless negative size.
		if (glyphs.Count == 0)
		{
			result = Rect2.Empty;
		} else
		{
			float minX = float.MaxValue;
			float minY = float.MaxValue;
			float maxX = float.MinValue;
			float maxY = float.MinValue;
			for (int i = 0; i < glyphs.Count; i++)
			{
				GlyphRunInfo glyph = glyphs[i];
				Vector2 advance = glyph.GetAdvance();
				float x = advance.X;
				float y = advance.Y;
				// For a glyph whose IsBold is true, the position on one axis is pushed up to at
				// least the furthest edge reached so far: Y for the default orientation, X
				// otherwise. On the first glyph the running maximum is still float.MinValue, so
				// the clamp has no effect.
				if (glyph.IsBold())
				{
					if (glyph.GetOrientation() == default)
					{
						y = MathF.Max(y, maxY);
					} else {
						x = MathF.Max(x, maxX);
					}
				}
				float right = x + glyph.GetEmSize();
				float top = y + glyph.GetScale();
				if (minX > x)
				{
					minX = x;
				}
				if (minY > y)
				{
					minY = y;
				}
				if (maxX < right)
				{
					maxX = right;
				}
				if (maxY < top)
				{
					maxY = top;
				}
			}
			Vector2 minimum = new Vector2(minX, minY);
			// Subtracting the minimum corner makes the size independent of where the glyphs sit,
			// and scaling before Ceiling means the rounding happens in output units.
			Vector2 size = (new Vector2(maxX, maxY) - minimum) * scaleFactor;
			result = new Rect2(0f, 0f, MathF.Ceiling(size.X), MathF.Ceiling(size.Y));
		}
		return result;
	}

	internal static Rect2 GetLayoutBoundsTrimmed(IReadOnlyList<GlyphRunInfo> glyphs, float scaleFactor)
	{
		Rect2 result;
		if (glyphs.Count == 0)
		{
			result = Rect2.Empty;
		} else
		{
			// Measures from the first glyph's scaled origin to the right and top edges of the
			// union. Example: origin (2,1) with factor 2 becomes (4,2), and a union reaching right
			// 20 and top 11 yields 16 by 9.
			Vector2 origin = glyphs[0].GetOrigin() * scaleFactor;
			Rect2 rectangle = GlyphLayout2.GetLayoutBounds(glyphs, scaleFactor);
			result = new Rect2(0f, 0f, MathF.Ceiling(rectangle.GetRight() - origin.X), MathF.Ceiling(rectangle.GetTop() - origin.Y));
		}
		return result;
	}

	/// <summary>
	/// Unions the scaled rectangles from ComputeBounds, keeping the smallest left and bottom and
	/// the largest right and top. Unlike the other bounds methods, it keeps the real position and
	/// does no rounding.
	/// </summary>
	internal static Rect2 GetLayoutBounds(IReadOnlyList<GlyphRunInfo> glyphs, float scaleFactor)
	{
		Rect2 result;
		if (glyphs.Count == 0)
		{
			result = Rect2.Empty;
		} else
		{
			float left = float.MaxValue;
			float bottom = float.MaxValue;
			float right = float.MinValue;
			float top = float.MinValue;
			for (int i = 0; i < glyphs.Count; i++)
			{
				Rect2 bounds = glyphs[i].ComputeBounds(scaleFactor);
				if (left > bounds.GetLeft())
				{
					left = bounds.GetLeft();
				}
				if (bottom > bounds.GetBottom())
				{
					bottom = bounds.GetBottom();
				}
				if (right < bounds.GetRight())
				{
					right = bounds.GetRight();
				}
				if (top < bounds.GetTop())
				{
					top = bounds.GetTop();
				}
			}
			result = Rect2.FromLTRB(left, bottom, right, top);
		}
		return result;
	}

	/// <summary>
	/// Produces one run per glyph, in glyph order, sized by em size and scale times the factor at
	/// origin zero, so the glyph position is ignored. Empty input yields an empty span and false.
	/// </summary>
	internal static bool TryGetGlyphRuns(IReadOnlyList<GlyphRunInfo> glyphs, float scaleFactor, out ReadOnlySpan<GlyphRun2> glyphBounds)
	{
		bool result = false;
		if (glyphs.Count == 0)
		{
			glyphBounds = Array.Empty<GlyphRun2>();
			result = false;
		} else
		{
			GlyphRun2[] array = new GlyphRun2[glyphs.Count];
			for (int i = 0; i < glyphs.Count; i++)
			{
				GlyphRunInfo glyph = glyphs[i];
				Rect2 bounds = new Rect2(0f, 0f, glyph.GetEmSize() * scaleFactor, glyph.GetScale() * scaleFactor);
				// The flag is OR-ed across all glyphs, so one run with positive width or height
				// makes the call return true even when the other runs are empty.
				result |= (bounds.GetWidth() > 0f || bounds.GetHeight() > 0f);
				array[i] = new GlyphRun2(glyph.GetFont().GetTypeface().GetName(), in bounds);
			}
			glyphBounds = array;
		}
		return result;
	}

	/// <summary>
	/// Each run is the glyph's ComputeBounds measured from that glyph's own scaled origin and
	/// placed at 0,0.
	/// </summary>
	internal static bool TryGetUnderlineRuns(IReadOnlyList<GlyphRunInfo> glyphs, float scaleFactor, out ReadOnlySpan<GlyphRun2> glyphBounds)
	{
		bool result = false;
		if (glyphs.Count == 0)
		{
			glyphBounds = Array.Empty<GlyphRun2>();
			result = false;
		} else
		{
			GlyphRun2[] array = new GlyphRun2[glyphs.Count];
			for (int i = 0; i < glyphs.Count; i++)
			{
				GlyphRunInfo glyph = glyphs[i];
				Rect2 rectangle = glyph.ComputeBounds(scaleFactor);
				Vector2 origin = glyph.GetOrigin() * scaleFactor;
				// Example: bounds with right 30 and top 12 and a scaled origin of (10,2) give a
				// run of 20 by 10.
				rectangle = new Rect2(0f, 0f, rectangle.GetRight() - origin.X, rectangle.GetTop() - origin.Y);
				result |= (rectangle.GetWidth() > 0f || rectangle.GetHeight() > 0f);
				array[i] = new GlyphRun2(glyph.GetFont().GetTypeface().GetName(), in rectangle);
			}
			glyphBounds = array;
		}
		return result;
	}

	/// <summary>
	/// Keeps each glyph's ComputeBounds unchanged, position included, so these runs are in layout
	/// coordinates rather than at origin zero.
	/// </summary>
	internal static bool TryGetStrikeRuns(IReadOnlyList<GlyphRunInfo> glyphs, float scaleFactor, out ReadOnlySpan<GlyphRun2> glyphBounds)
	{
		bool result = false;
		if (glyphs.Count == 0)
		{
			glyphBounds = Array.Empty<GlyphRun2>();
			result = false;
		} else
		{
			GlyphRun2[] array = new GlyphRun2[glyphs.Count];
			for (int i = 0; i < glyphs.Count; i++)
			{
				GlyphRunInfo glyph = glyphs[i];
				Rect2 bounds = glyph.ComputeBounds(scaleFactor);
				result |= (bounds.GetWidth() > 0f || bounds.GetHeight() > 0f);
				array[i] = new GlyphRun2(glyph.GetFont().GetTypeface().GetName(), in bounds);
			}
			glyphBounds = array;
		}
		return result;
	}
}
