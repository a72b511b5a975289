/// <summary>
/// Describes the nonzero-winding clip operator: it reports that operator, the clipping-paths
/// compatibility level and the count 146, makes the writer apply a nonzero clip, and validates
/// operands through OperatorDispatch.
/// </summary>
internal sealed class ClipOperator : IDocumentSource2 {
    public ClipOperator() {
    }
    public PdfOperator GetMetadata() {
        return PdfOperator.ClipNonZeroWinding;
    }
    public CompatibilityLevel GetColorSpace() {
        return CompatibilityLevel.ClippingPaths;
    }
    public int GetObjectCount() {
        return 146;
    }
    public void Execute(PdfOperandList operands, IPdfContentWriter writer) {
        writer.ClipNonZero();
    }
    public NamedReference GetObject(PdfOperandList operands) {
        return OperatorDispatch.ValidateOperands(this, operands);
    }
}
