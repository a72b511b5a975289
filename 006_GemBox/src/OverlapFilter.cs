/*
 * Deletes from a page every annotation whose bounding rectangle intersects any of the given quads,
 * but leaves Redact annotations alone. Each quad's corners are computed once up front, and one
 * four-point buffer is refilled for each annotation. Matches are gathered in a list and removed
 * only after enumeration ends, so the collection is not changed while it is being walked.
 */
using System.Linq;

internal static class OverlapFilter
{
    public static void RemoveOverlapping(PdfPage page, System.Collections.Generic.IList<Quad> quads)
    {
        var quadPoints = quads.Select(static x => x.CornerPoints().ToArray()).ToArray();
        var corners = new System.Numerics.Vector2[4];
        var toRemove = new System.Collections.Generic.List<Annotation>();
        var annotations = page.GetAnnotations();

        using (var enumerator = annotations.bltl())
            while (enumerator.MoveNext())
            {
                var item = enumerator.Current;
                if (item.__n9cedaf476ab082294e24ed55() == AnnotationFlagKind.Redact)
                    continue;

                var bounds = item.ccym();

                var x1 = (float)bounds.aial();
                var y1 = (float)bounds.aiao();

                var x2 = (float)bounds.aian();
                var y2 = (float)bounds.aiam();

                // Corners are set in order around the rectangle. With an empty quad list, Any is
                // false for every annotation and nothing is removed.
                corners[0] = new System.Numerics.Vector2(x1, y1);
                corners[1] = new System.Numerics.Vector2(x2, y1);
                corners[2] = new System.Numerics.Vector2(x2, y2);
                corners[3] = new System.Numerics.Vector2(x1, y2);

                if (quadPoints.Any(x => PolygonGeometry2.PolygonsIntersect(x, corners)))
                    toRemove.Add(item);
            }

        foreach (var item in toRemove)
            annotations.Remove(item);
    }
}
