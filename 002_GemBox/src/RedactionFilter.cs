/*
 * Removes from a page every non-redaction annotation whose bounding rectangle intersects any of
 * the given quads. The quads are converted to vertex arrays once, and each annotation's bounds
 * become four corners tested with GeometryHelpers.Intersects. Matches are collected during the
 * scan and removed afterwards.
 */
using System.Collections.Generic;

internal static class RedactionFilter
{
    public static void RemoveOverlappingAnnotations(GemBox.Pdf.PdfPage page, IList<GemBox.Pdf.Content.PdfQuad> quads)
    {
        IList<System.Numerics.Vector2[]> quadPointsList = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(quads, quad => System.Linq.Enumerable.ToArray(quad.GetVertices())));
        // One corner buffer is reused for every annotation and overwritten before each test.
        System.Numerics.Vector2[] bounds = new System.Numerics.Vector2[4];
        var annotations = new List<GemBox.Pdf.Annotations.PdfAnnotation>();
        GemBox.Pdf.Annotations.PdfAnnotationCollection annotationCollection = page.Annotations;

        foreach (GemBox.Pdf.Annotations.PdfAnnotation annotation in annotationCollection)
        {
            // Redaction annotations themselves are always kept.
            if (annotation.AnnotationType != GemBox.Pdf.Annotations.PdfAnnotationType.Redact)
            {
                GemBox.Pdf.PdfRectangle rect = annotation.Bounds;
                float left = (float)rect.Left;
                float top = (float)rect.Top;
                float right = (float)rect.Right;
                float bottom = (float)rect.Bottom;

                bounds[0] = new System.Numerics.Vector2(left, top);
                bounds[1] = new System.Numerics.Vector2(right, top);
                bounds[2] = new System.Numerics.Vector2(right, bottom);
                bounds[3] = new System.Numerics.Vector2(left, bottom);

                // An empty quad list matches nothing, so in that case no annotation is removed.
                if (System.Linq.Enumerable.Any(quadPointsList, points => GeometryHelpers.Intersects(points, bounds)))
                {
                    annotations.Add(annotation);
                }
            }
        }

        // Removal happens after enumeration so that the collection is not changed while it is
        // being iterated.
        foreach (GemBox.Pdf.Annotations.PdfAnnotation annotation in annotations)
        {
            annotationCollection.Remove(annotation);
        }
    }
}
