/*
 * Describes the set-font operator in the TextState category. WriteEntry passes a name operand and
 * then a numeric operand to the OperandWriter, and ReadEntry gives OperatorFactory.wuo both
 * expected operand types.
 */
using System.Runtime.CompilerServices;

#nullable enable

#region Disable warnings

#pragma warning disable 1591 // Comment for missing XML comment.
#pragma warning disable 8618 // Comment for uninitialized property
#pragma warning disable 8632 // Comment for possible extra annotation

#endregion

internal sealed class FontOperator : IContentWriter {

    public FontOperator() {}

    [SpecialName]
    public ContentOperator GetOperator() => ContentOperator.SetFont;

    [SpecialName]
    public PdfOperatorCategory GetGlyphSource() => PdfOperatorCategory.TextState;

    [SpecialName]
    public int GetOffset() => 0xFC;

    public void WriteEntry(OperandList operands, OperandWriter context)
    {
        // Operand 0 must be a PdfName and operand 1 a NumericLiteral, or the casts throw.
        context.__nd80f62957719fc2b24ccb6e3((PdfName)operands[0]!, ((NumericLiteral)operands[1]!).GetDouble());
    }

    public OperatorResult ReadEntry(OperandList operands)
        => OperatorFactory.wuo(this, operands, PdfObjectType.Name, PdfObjectType.Number);
}
