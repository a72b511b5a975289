/*
 * Declares the cvt table as a shareable read-only table, with a Create factory that builds an
 * empty instance.
 */
using GemBox.Drawing.Text.Fonts.TrueTypeOpen.IO;

// Based on:
// https://docs.microsoft.com/en-us/typography/opentype/spec/cvt

namespace GemBox.Drawing.Text.Fonts.TrueTypeOpen.Tables;

internal sealed class cvtTable : ReadOnlyTable
{
    internal static TrueTypeOpenFontTable Create() => new cvtTable();

    public override uint TableTag => KnownTableTag.cvt;

    protected override bool IsShareable => true;
}
