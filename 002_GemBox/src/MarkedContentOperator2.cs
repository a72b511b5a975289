/*
 * Operator handler that pairs PdfOperator.BeginMarkedContentProperties with the MarkedContent
 * compatibility level. GetObject validates a name followed by a name or dictionary, and WriteTo
 * passes those two operands to the builder's marked-content-point call.
 */
using GemBox.Pdf.Objects;

internal sealed class MarkedContentOperator2 : IDocumentSource2
{
    #region Properties

    public PdfOperator GetMetadata()
    {
        var result = PdfOperator.BeginMarkedContentProperties;
        return result;
    }

    public CompatibilityLevel GetColorSpace()
    {
        var result = CompatibilityLevel.MarkedContent;
        return result;
    }

    public int GetObjectCount()
    {
        var result = 561;
        return result;
    }

    #endregion

    #region Methods

    public void WriteTo(PdfOperandList operands, IPdfContentWriter builder)
    {
        // Indexes and casts without checks of its own, because the operand shape is validated in
        // GetObject.
        builder.DrawMarkedContentPointWithProperties(((PdfName)operands[0]), operands[1]);
    }

    public NamedReference GetObject(PdfOperandList operands)
    {
        return OperatorDispatch.ValidateOperands(this, operands, PdfBasicObjectType.Name, PdfObjectType2.NameOrDictionary);
    }

    #endregion
}
