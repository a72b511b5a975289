/*
 * Reorders quad corners between their stored order and their in-memory order for an annotation's
 * quad collection.
 */
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;

internal sealed class QuadPointsAnnotation : QuadCollection {
    internal QuadPointsAnnotation(AnnotationHost host, PdfAnnotation annotation) : base(host, annotation) { }

    /// <summary>
    /// After reading, in-memory corners 0, 1, 2 and 3 hold stored corners 2, 3, 1 and 0.
    /// OnQuadWrite applies the inverse, so a read followed by a write restores the stored order.
    /// </summary>
    private protected override void OnQuadRead(ref PdfQuad quad) {
        PdfPoint corner0 = quad.Corner0;
        PdfPoint corner1 = quad.Corner1;
        quad.Corner0 = quad.Corner2;
        quad.Corner1 = quad.Corner3;
        quad.Corner2 = corner1;
        quad.Corner3 = corner0;
    }

    private protected override void OnQuadWrite(ref PdfQuad quad) {
        PdfPoint corner0 = quad.Corner0;
        PdfPoint corner1 = quad.Corner1;
        quad.Corner0 = quad.Corner3;
        quad.Corner1 = quad.Corner2;
        quad.Corner2 = corner0;
        quad.Corner3 = corner1;
    }
}
