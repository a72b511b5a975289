/*
 * Removes from a page each non-redaction annotation whose bounding rectangle intersects any of the
 * given quadrilateral regions. Each region is turned into a point array once, before the loop.
 * Each annotation's bounds become a four-corner polygon in a reused buffer. Matches are collected
 * first and removed after the loop, so the annotation collection is not changed while it is being
 * enumerated.
 */
using System.Collections.Generic;
using System.Linq;

using GemBox.Drawing;
using GemBox.Pdf.Annotations;

namespace GemBox.Pdf.Content;

internal static class PdfAnnotationRedactor
{
    public static void Redact(PdfPage page, IList<PdfQuad> regions)
    {
        var regionPoints = regions.Select(region => region.GetDrawingPoints().ToArray()).ToArray();

        // Reused for every annotation. It holds the corners in the order top-left, top-right,
        // bottom-right, bottom-left, which traces the rectangle's outline.
        var boundsPoints = new Point[4];
        var annotationsToRemove = new List<PdfAnnotation>();

        var annotationCollection = page.Annotations;
        foreach (var annotation in annotationCollection)
        {
            // Redact annotations are kept because they define the regions themselves; null items
            // (non-dictionary entries) are skipped.
            if (annotation == null || annotation.AnnotationType == PdfAnnotationType.Redact)
                continue;

            var bounds = annotation.Bounds;
            double left = bounds.Left;
            double top = bounds.Top;
            double right = bounds.Right;
            double bottom = bounds.Bottom;

            boundsPoints[0] = new Point(left, top);
            boundsPoints[1] = new Point(right, top);
            boundsPoints[2] = new Point(right, bottom);
            boundsPoints[3] = new Point(left, bottom);

            // True when the bounds polygon intersects at least one region. With an empty region
            // list, Any returns false, so nothing is removed.
            bool findIsEmpty = regionPoints.Any(regionPoints => Point.Intersects(regionPoints, boundsPoints));
            if (findIsEmpty)
                annotationsToRemove.Add(annotation);
        }

        foreach (var annotation in annotationsToRemove)
            annotationCollection.Remove(annotation);
    }
}
