/*
 * Content writer for the BeginCompatibility operator in the Compatibility category. Writing emits
 * an empty operand entry. Reading passes the operand list, together with this writer, to
 * OperatorFactory.Create.
 */
using System.Runtime.CompilerServices;

internal sealed class LayoutOptions : IContentWriter
{
    public LayoutOptions() : base() { }

    [SpecialName] public ContentOperator GetOperator() => ContentOperator.BeginCompatibility;
    [SpecialName] public PdfOperatorCategory GetGlyphSource() => PdfOperatorCategory.Compatibility;
    [SpecialName] public int GetOffset() => 90;

    public void WriteEntry(OperandList charMap, OperandWriter impl)
        => impl.WriteEmpty();

    public OperatorResult ReadEntry(OperandList charMap)
        => OperatorFactory.Create(this, charMap);
}
