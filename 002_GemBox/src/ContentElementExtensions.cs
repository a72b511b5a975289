/*
 * Tests whether a transformed visual content element overlaps any of a set of quads and, if it
 * does, bundles the element with its matrix, its action and the quads it hit.
 * ContentElementContext carries the element, the matrix that places it and an action into the
 * search. QuadMatch is what TryFindOverlap builds from that context, with the matched quads added.
 */
using System.Linq;
using GemBox.Pdf.Content;

internal static class ContentElementExtensions
{
/// <summary>
/// Only the element's stroked bounds are transformed; the quads are compared as given, so they must
/// already be in the space the context matrix maps into.
/// </summary>
public static bool TryFindOverlap<TContentElement>(ContentElementContext<TContentElement> flattenedElement, System.Collections.Generic.IList<PdfQuad> quads, out QuadMatch<TContentElement> retVal)
where TContentElement : PdfVisualContentElement
{
PdfQuad flattenedElementQuad = flattenedElement.GetElement().GetStrokedBounds();
flattenedElement.GetMatrix().Transform(ref flattenedElementQuad);
System.Numerics.Vector2[] flattenedElementVertices = flattenedElementQuad.GetVertices().ToArray();
// Every quad is tested against the same element vertices and hits keep the caller's order; an
// empty quad list or no hits leads to false with a default result.
System.Collections.Generic.List<PdfQuad> matchingQuads = quads.Where(quad => GeometryHelpers.Intersects(quad.GetVertices().ToArray(), flattenedElementVertices)).ToList();
if (matchingQuads.Count == 0)
{
retVal = default;
return false;
}
// The match keeps the element and its matrix separately rather than the transformed bounds used
// for the test.
retVal = new QuadMatch<TContentElement>(flattenedElement.GetElement(), flattenedElement.GetMatrix(), flattenedElement.GetAction(), matchingQuads);
return true;
}
    public readonly struct ContentElementContext<T0> where T0 : GemBox.Pdf.Content.PdfVisualContentElement
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly T0 element;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly GemBox.Pdf.Content.PdfMatrix transformationMatrix;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly System.Action deflattenAction;
        public ContentElementContext(T0 element, GemBox.Pdf.Content.PdfMatrix transformationMatrix, System.Action deflattenAction)
        {
        this.element = element;
        this.transformationMatrix = transformationMatrix;
        this.deflattenAction = deflattenAction;
        }
        public T0 GetElement()
        {
        return element;
        }
        public GemBox.Pdf.Content.PdfMatrix GetMatrix()
        {
        return transformationMatrix;
        }
        public System.Action GetAction()
        {
        return deflattenAction;
        }
    }
    public struct QuadMatch<T0> where T0 : GemBox.Pdf.Content.PdfVisualContentElement
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly T0 element;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly GemBox.Pdf.Content.PdfMatrix transformationMatrix;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly System.Action deflattenAction;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly System.Collections.Generic.IList<GemBox.Pdf.Content.PdfQuad> matchedQuads;
        public QuadMatch(T0 element, GemBox.Pdf.Content.PdfMatrix transformationMatrix, System.Action deflattenAction, System.Collections.Generic.IList<GemBox.Pdf.Content.PdfQuad> matchedQuads)
        {
        this.element = element;
        this.transformationMatrix = transformationMatrix;
        this.deflattenAction = deflattenAction;
        this.matchedQuads = matchedQuads;
        }
        public readonly T0 GetElement()
        {
        return element;
        }
        public readonly GemBox.Pdf.Content.PdfMatrix GetMatrix()
        {
        return transformationMatrix;
        }
        public readonly System.Action GetAction()
        {
        return deflattenAction;
        }
        public readonly System.Collections.Generic.IList<GemBox.Pdf.Content.PdfQuad> GetQuads()
        {
        return matchedQuads;
        }
    }
}
