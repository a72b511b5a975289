/*
 * Finds which glyphs of a text element fall inside a set of selection quads and groups consecutive
 * hits into inclusive index ranges. CollectRanges maps each glyph quad through the match's matrix
 * and asks GetCoverage how much of it is covered. A coverage of at least 0.2 counts as a hit.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Numerics;
using GemBox.Pdf.Content;

internal static class PdfLineGrouper
{
    private static void CollectRanges(ContentElementExtensions.QuadMatch<PdfTextContent> context, IList<LineRange> results, bool clearOutput)
    {
        if (clearOutput)
            results.Clear();
        // A value of -1 means no run is open; resultIndex counts glyphs in enumeration order.
        int firstResultIndex = -1;
        int resultIndex = 0;
        Vector2[][] selectionRectPoints = ((IEnumerable<PdfQuad>)context.GetQuads()).Select((quad) => quad.GetVertices().ToArray()).ToArray();
        using (GlyphCollection.GlyphEnumerator enumerator = context.GetElement().GetGlyphCollection().GetCursor())
        {
            while (enumerator.MoveNext())
            {
                PdfQuad charQuad = enumerator.Current.__ne37fa8a11a02e3e87e879e39();
                context.GetMatrix().Transform(ref charQuad);
                Vector2[] textQuadPoints = charQuad.GetVertices().ToArray();
                // Example: coverages of 0.1, 0.5, 0.9, 0.0 and 0.3 give the ranges (1,2) and
                // (4,4).
                bool intersecting = GetCoverage(selectionRectPoints, textQuadPoints) >= 0.2;
                if (intersecting)
                {
                    if (firstResultIndex == -1)
                        firstResultIndex = resultIndex;
                }
                else if (firstResultIndex != -1)
                {
                    results.Add(new LineRange(firstResultIndex, resultIndex - 1));
                    firstResultIndex = -1;
                }
                resultIndex++;
            }
        }
        // A run still open after the last glyph is closed at the final index.
        if (firstResultIndex == 0)
            results.Add(new LineRange(0, resultIndex - 1));
        else if (firstResultIndex != -1)
            results.Add(new LineRange(firstResultIndex, resultIndex - 1));
    }
    private static double GetCoverage(Vector2[][] selectionRectPoints, Vector2[] textBounds)
    {
        // A glyph whose every vertex lies inside one selection polygon counts as fully covered,
        // with no area calculation.
        foreach (Vector2[] points in selectionRectPoints)
            if (textBounds.Count((p) => GeometryHelpers.ContainsPointInPolygon(points, p, true)) == textBounds.Length)
                return 1.0;
        double coverage = 0.0;
        float textBoundsArea = GeometryHelpers.ComputePolygonArea(textBounds);
        // Otherwise the result is the largest share of the glyph's area overlapped by any single
        // selection polygon, so overlaps from separate quads are not added together.
        foreach (Vector2[] points in selectionRectPoints)
        {
            float intersectionArea = GeometryHelpers.GetOverlapArea(points, textBounds);
            float areaRatio = intersectionArea / textBoundsArea;
            if (coverage < areaRatio)
                coverage = areaRatio;
        }
        return coverage;
    }
    private readonly struct LineRange
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly int End;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly int Start;
        public LineRange(int startIndex, int endIndex)
        {
            Start = startIndex;
            End = endIndex;
        }
        /// <summary>
        /// Both ends are inclusive, so (4,4) has a length of 1.
        /// </summary>
        public int GetLength()
        {
            return End - Start + 1;
        }
    }
}
