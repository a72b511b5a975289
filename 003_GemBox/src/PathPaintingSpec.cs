/// <summary>
/// Describes one content operator: it reports ContentOperator.EndPath, category PathPainting and
/// offset 143. It writes through a single OperandWriter call that ignores the operands, and reads
/// via OperatorFactory.wuo.
/// </summary>
internal sealed class PathPaintingSpec : IContentWriter {
    public PathPaintingSpec() {
    }

    public ContentOperator GetOperator() {
        return ContentOperator.EndPath;
    }

    public PdfOperatorCategory GetGlyphSource() {
        return PdfOperatorCategory.PathPainting;
    }

    public int GetOffset() {
        return 143;
    }

    public void WriteEntry(OperandList operands, OperandWriter writer) {
        writer.__n7b44fe6105866d6910e18222();
    }

    public OperatorResult ReadEntry(OperandList operands) {
        return OperatorFactory.wuo(this, operands);
    }
}
