/*
 * Maps a content operator with no operands to ContentWriter2.SaveState; the three getters return
 * fixed values.
 */
using GemBox.Document;
using System.IO;
using System.Linq;

internal sealed class SaveStateOperator : IElementStore {
    public SaveStateOperator() { }
    [global::System.Runtime.CompilerServices.SpecialName]
    public ColorSpace2 GetTemplate() { return ColorSpace2.Q; }
    [global::System.Runtime.CompilerServices.SpecialName]
    public ClippingKind GetRegistry() { return ClippingKind.SpecialGraphicsState; }
    [global::System.Runtime.CompilerServices.SpecialName]
    public int GetVersion() { return 135; }
    /// <summary>
    /// Operands are ignored; the call only pushes the writer's graphics state.
    /// </summary>
    public void Execute(OperandList operands, ContentWriter2 writer) { writer.SaveState(); }
    /// <summary>
    /// Unlike the XObject operator, no operand type is declared.
    /// </summary>
    public Operand2 Lookup(OperandList operands) { return OperandFactory.Create(this, operands); }
}
