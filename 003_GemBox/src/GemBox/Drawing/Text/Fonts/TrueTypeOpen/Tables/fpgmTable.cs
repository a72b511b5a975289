/*
 * Declares the fpgm table as a shareable read-only table, with a Create factory that builds an
 * empty instance.
 */
using GemBox.Drawing.Text.Fonts.TrueTypeOpen.IO;

// Based on:
// https://docs.microsoft.com/en-us/typography/opentype/spec/fpgm

namespace GemBox.Drawing.Text.Fonts.TrueTypeOpen.Tables;

internal sealed class fpgmTable : ReadOnlyTable
{
    internal static TrueTypeOpenFontTable Create() => new fpgmTable();

    public override uint TableTag => KnownTableTag.fpgm;

    protected override bool IsShareable => true;
}
