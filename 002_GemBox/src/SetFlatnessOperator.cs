/// <summary>
/// Content operator for flatness. It reports its operator, its general graphics-state category and
/// a fixed count. GetObject validates one number operand through OperatorDispatch, and Execute
/// casts request[0] straight to PdfNumber and passes its value to the writer's SetFlatness.
/// </summary>
internal sealed class SetFlatnessOperator : IDocumentSource2
{
    public SetFlatnessOperator()
    {
    }

    public PdfOperator GetMetadata()
    {
        return PdfOperator.SetFlatness;
    }

    public CompatibilityLevel GetColorSpace()
    {
        return CompatibilityLevel.GeneralGraphicsState;
    }

    public int GetObjectCount()
    {
        return 136;
    }

    public void Execute(PdfOperandList request, IPdfContentWriter args)
    {
        args.SetFlatness(((GemBox.Pdf.Objects.PdfNumber)request[0]).Value);
    }

    public NamedReference GetObject(PdfOperandList request)
    {
        return OperatorDispatch.ValidateOperands(this, request, GemBox.Pdf.Objects.PdfBasicObjectType.Number);
    }
}
