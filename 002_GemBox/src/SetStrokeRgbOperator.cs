/*
 * Describes the PDF RG operator, which sets the stroking colour in RGB. GetObject asks
 * OperatorDispatch.ValidateOperands for three Number operands, and Apply passes their values in
 * order to the writer's SetRgbStroke.
 */
using GemBox.Pdf.Objects;
#pragma warning disable 0657


internal sealed class SetStrokeRgbOperator : IDocumentSource2
{
    public SetStrokeRgbOperator() {}

    [System.Runtime.CompilerServices.SpecialName]
    public PdfOperator GetMetadata() { return PdfOperator.RG; }
    
    [System.Runtime.CompilerServices.SpecialName]
    public CompatibilityLevel GetColorSpace() { return CompatibilityLevel.Color; }
    
    [System.Runtime.CompilerServices.SpecialName]
    public int GetObjectCount() { return 180; }
    

    /// <summary>
    /// Each operand is cast straight to PdfNumber, so a non-number in positions 0 to 2 throws
    /// InvalidCastException; the order is red, green, blue.
    /// </summary>
    public void Apply(PdfOperandList a0, IPdfContentWriter b)
    {b.SetRgbStroke(((PdfNumber)a0[0]).Value, ((PdfNumber)a0[1]).Value, ((PdfNumber)a0[2]).Value);}

    public NamedReference GetObject(PdfOperandList a0) {return OperatorDispatch.ValidateOperands(this, a0, PdfBasicObjectType.Number, 3);}

}
