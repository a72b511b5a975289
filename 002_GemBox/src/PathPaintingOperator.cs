/*
 * Describes the PDF b operator, which closes, fills and strokes the current path. It reports its
 * operator, category and a fixed number. Operand checking is passed to
 * OperatorDispatch.ValidateOperands without a type or count, and Apply forwards to the writer's
 * CloseFillAndStroke.
 */
#pragma warning disable 0657


internal sealed class PathPaintingOperator : IDocumentSource2
{
    public PathPaintingOperator() {}

    [System.Runtime.CompilerServices.SpecialName]
    public PdfOperator GetMetadata() { return PdfOperator.b; }
    
    [System.Runtime.CompilerServices.SpecialName]
    public CompatibilityLevel GetColorSpace() { return CompatibilityLevel.PathPainting; }
    
    [System.Runtime.CompilerServices.SpecialName]
    public int GetObjectCount() { return 143; }
    

    public void Apply(PdfOperandList a0, IPdfContentWriter b)
    {b.CloseFillAndStroke();}

    public NamedReference GetObject(PdfOperandList a0) {return OperatorDispatch.ValidateOperands(this, a0);}

}
