/*
 * Wraps a quad provider under a matrix: each GetQuad takes the inner quad and applies the matrix
 * to it through ref, so no transformed result is stored.
 */
using GemBox.Pdf.Content;

sealed class TransformedObject : IQuadProvider
{
    private readonly IQuadProvider inner;
    private readonly PdfMatrix matrix;
    public TransformedObject(IQuadProvider inner, PdfMatrix matrix)
    {
        this.inner = inner;
        this.matrix = matrix;
    }
    internal IQuadProvider GetInner()
    {
        return inner;
    }
    public PdfMatrix GetMatrix()
    {
        return matrix;
    }
    public PdfQuad GetQuad()
    {
        PdfQuad quad = GetInner().GetQuad();
        GetMatrix().Transform(ref quad);
        return quad;
    }
    public override string ToString()
    {
        return GetInner().ToString();
    }
}
