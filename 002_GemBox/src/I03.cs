/// <summary>
/// PathPaintOperator describes the fill-path content operator: its operator, its category and a
/// fixed number. It writes itself through an IPdfContentWriter and validates operands with no
/// operand types listed. PackedTag stores one 32-bit value derived from a code point and unpacks it
/// into a kind, a sub-kind and an optional index.
/// </summary>
internal sealed class PathPaintOperator : IDocumentSource2 {
    // Methods
    public PathPaintOperator() {}
    [System.Runtime.CompilerServices.SpecialName]
    public PdfOperator GetMetadata() {
        return PdfOperator.FillPath;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CompatibilityLevel GetColorSpace() {
        return CompatibilityLevel.PathPainting;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetObjectCount() {
        return 143;
    }

    public void __nea8dcac322bcebc51ac1b747(PdfOperandList operands, IPdfContentWriter writer) {
        writer.__n58e23c83c06e5bcac73e7ee1();
    }

    public NamedReference GetObject(PdfOperandList operands) {
        return OperatorDispatch.ValidateOperands(this, operands);
    }
}
internal readonly struct PackedTag {
    // Fields
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly uint value;
    // Constructors
    public PackedTag(CodePoint codePoint) {
        value = BitOps2.ancb((uint)codePoint.agka());
    }
    // Methods
    public TokenType GetKind() {
        // The top 8 bits give the kind; for example 0x02030041 gives kind 2, sub-kind 3 and index
        // 0x41.
        return (TokenType)(value >> 24);
    }

    public BracketKind GetSubKind() {
        return (BracketKind)(value >> 16 & 255u);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public bool TryGetIndex(out CodePoint index) {
        // A zero sub-kind means the value carries no index, so index is reset to its default and
        // false is returned.
        if (GetSubKind() == default(BracketKind)) {
            index = default(CodePoint);
            return false;
        }
        index = new CodePoint(value & 65535u);
        return true;
    }
}
