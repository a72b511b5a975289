/*
 * Maps a content operator that takes a single name operand and paints it through
 * ContentWriter2.PaintXObject; the three getters return fixed values.
 */
using GemBox.Document;
using System.IO;
using System.Linq;

internal sealed class PaintXObjectOperator : IElementStore {
    public PaintXObjectOperator() { }
    [global::System.Runtime.CompilerServices.SpecialName]
    public ColorSpace2 GetTemplate() { return ColorSpace2.Do; }
    [global::System.Runtime.CompilerServices.SpecialName]
    public ClippingKind GetRegistry() { return ClippingKind.XObjects; }
    [global::System.Runtime.CompilerServices.SpecialName]
    public int GetVersion() { return 210; }
    /// <summary>
    /// Relies on the operand list holding at least one item, the first being the name that is
    /// passed on.
    /// </summary>
    public void Execute(OperandList operands, ContentWriter2 writer) { writer.PaintXObject((Utf8Sequence)operands[0]); }
    /// <summary>
    /// Declares a name as the expected operand type.
    /// </summary>
    public Operand2 Lookup(OperandList operands) { return OperandFactory.Create(this, operands, PdfObjectType.Name); }
}
