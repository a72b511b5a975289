/*
 * Wraps an ExcelFont so it can act as a hash key, comparing by the values crnw returns rather than
 * by reference.
 */
using System;
using GemBox.Spreadsheet;

internal sealed class FontKey
{
    public ExcelFont Font;
    public FontKey(ExcelFont font)
    {
        this.Font = font;
    }

    public override int GetHashCode()
    {
        return HashCodeExtensions.SafeHashCode(Font);
    }

    public override bool Equals(object obj)
    {
        var other = obj as FontKey;
        return other != null && Font.crnw().Equals(other.Font.crnw());
    }
}
