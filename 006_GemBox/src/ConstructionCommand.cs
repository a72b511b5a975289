/*
 * Operator entry with fixed template, registry and version values; Execute casts four operands to
 * NumericObject and passes their values in order to the writer, and Lookup passes the Number type
 * and a count of 4 to OperandFactory.chnx.
 */
#nullable disable

internal sealed class ConstructionCommand : IElementStore
{
    #region Constructors

    public ConstructionCommand()
    {
    }

    #endregion

    #region Methods

    [System.Runtime.CompilerServices.SpecialName]
    public ColorSpace2 GetTemplate()
        => ColorSpace2.y;

    [System.Runtime.CompilerServices.SpecialName]
    public ClippingKind GetRegistry()
        => ClippingKind.PathConstruction;

    [System.Runtime.CompilerServices.SpecialName]
    public int GetVersion()
        => 141;

    /// <summary>
    /// A non-numeric operand at positions 0 to 3 throws InvalidCastException before the writer is
    /// reached.
    /// </summary>
    public void Execute(OperandList p, ContentWriter2 commandResult)
        => commandResult.__n63571e3237e189f7704de918(((NumericObject)p[0]).GetValue(), ((NumericObject)p[1]).GetValue(), ((NumericObject)p[2]).GetValue(), ((NumericObject)p[3]).GetValue());

    public Operand2 Lookup(OperandList p)
        => OperandFactory.chnx(this, p, PdfObjectType.Number, 4);

    #endregion
}
