internal sealed class BlendModeDefaults : IDocumentSource2 {
    public BlendModeDefaults() {
    }
    public PdfOperator GetMetadata() {
        return PdfOperator.EndCompatibility;
    }
    public CompatibilityLevel GetColorSpace() {
        return CompatibilityLevel.Compatibility;
    }
    public int GetObjectCount() {
        return 90;
    }
    /// <summary>
    /// The operands are ignored; only the end of a compatibility section is written.
    /// </summary>
    public void WriteOperator(PdfOperandList operands, IPdfContentWriter writer) {
        writer.EndCompatibilitySection();
    }
    /// <summary>
    /// Operand checking is handed to OperatorDispatch with this instance.
    /// </summary>
    public NamedReference GetObject(PdfOperandList operands) {
        return OperatorDispatch.ValidateOperands(this, operands);
    }
}
