/// <summary>
/// Describes the begin-marked-content-with-properties operator: it writes a name plus a second
/// operand and reads back a Name followed by a property list.
/// </summary>
internal sealed class MarkedContentOperator : IContentWriter {
    public MarkedContentOperator() {
    }

    public ContentOperator GetOperator() {
        return ContentOperator.BeginMarkedContentProperties;
    }

    public PdfOperatorCategory GetGlyphSource() {
        return PdfOperatorCategory.MarkedContent;
    }

    public int GetOffset() {
        return 561;
    }

    public void WriteEntry(OperandList operands, OperandWriter writer) {
        // Operand 0 must be a PdfName; another type fails the cast.
        writer.WriteNameOperand((PdfName) operands[0], operands[1]);
    }

    public OperatorResult ReadEntry(OperandList operands) {
        return OperatorFactory.ReadOperands((IContentWriter) this, operands, PdfObjectType.Name, ObjectType.PropertyList);
    }
}
