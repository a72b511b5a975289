/*
 * Represents a table known only by its tag. It reports IsValid as false and is shareable, and
 * reading, writing or subsetting it throws NotSupportedException.
 */
using System;
using System.Collections.Generic;
using GemBox.Drawing.Text.Fonts.TrueTypeOpen.IO;

namespace GemBox.Drawing.Text.Fonts.TrueTypeOpen.Tables;

internal sealed class InvalidTable : TrueTypeOpenFontTable
{
    /// <summary>
    /// The tag comes from the caller, so this table can still be looked up by tag even though it
    /// holds no data.
    /// </summary>
    internal InvalidTable(uint tableTag) => this.TableTag = tableTag;

    public override uint TableTag { get; }

    public override bool IsValid => false;

    protected override bool IsShareable => true;

    internal override void Read(TrueTypeOpenReader reader, uint length)
        => throw new NotSupportedException();

    internal override uint Write(TrueTypeOpenWriter writer, out uint? checkSum)
        => throw new NotSupportedException();

    internal override void Subset(TrueTypeOpenFontTable table, ICollection<ushort>? glyphs)
        => throw new NotSupportedException();
}
