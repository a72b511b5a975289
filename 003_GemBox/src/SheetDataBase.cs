/*
 * Abstract contract for sheet data. It exposes a font, a row index and height, metrics, alignment,
 * column and row ranges, margins, spacing, padding and scale, plus glyph lookups. A code point
 * maps to an index, an index maps to format and style classes, a code point yields glyph runs for
 * a given position, geometry, direction and color format, and a pair of indices yields an offset.
 * The constructor is internal, so only this assembly can subclass it.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;

internal abstract class SheetDataBase
{
    public abstract FontDescriptor3 GetFont();

    public abstract ushort GetRowIndex();

    public abstract float GetRowHeight();

    public abstract GridMetrics GetMetrics();

    public abstract AlignmentKind GetAlignment();

    public abstract short GetFirstColumn();

    public abstract short GetLastColumn();

    public abstract short GetFirstRow();

    public abstract short GetLastRow();

    public abstract short GetLeftMargin();

    public abstract short GetRightMargin();

    public abstract short GetTopMargin();

    public abstract short GetBottomMargin();

    public abstract short GetIndentLevel();

    public abstract short GetSpacingBefore();

    public abstract short GetSpacingAfter();

    public abstract short GetPadding();

    public abstract float GetScale();

    internal abstract bool TryGetIndex(CodePoint codePoint, out ushort index);

    /// <summary>
    /// Overload that also takes an optional variant code point and returns an extra isDefault flag
    /// with the index.
    /// </summary>
    internal abstract bool TryGetIndex(CodePoint codePoint, CodePoint? variant, out ushort index, out bool isDefault);

    /// <summary>
    /// NotNullWhen(true) means the out value is guaranteed non-null only when the method returns
    /// true.
    /// </summary>
    internal abstract bool TryGetFormat(ushort index, [NotNullWhen(true)] out GlyphClass? format);

    internal abstract bool TryGetStyle(ushort index, [NotNullWhen(true)] out GlyphClass? style);

    /// <summary>
    /// Try form of the run lookup: runs is non-null only when true is returned, unlike GetRuns,
    /// which returns the list directly for a known index.
    /// </summary>
    public abstract bool TryGetRuns(CodePoint codePoint, ScriptPosition3 position, Geometry geometry, TextDirection3 direction, ColrFormat format, [NotNullWhen(true)] out IReadOnlyList<GlyphRun> runs);

    internal abstract IReadOnlyList<CodePoint> GetKeys();

    internal abstract IReadOnlyList<GlyphRun> GetRuns(CodePoint codePoint, ushort index, ScriptPosition3 position, Geometry geometry, TextDirection3 direction, ColrFormat format);

    internal abstract bool TryGetTable([NotNullWhen(true)] out MatchState table);

    internal abstract void Visit(RuleCollection rules);

    internal abstract bool TryGetOffset(ushort first, ushort second, out Vector2 offset);

    internal abstract void Accept(ItemCollection5 items);

    internal SheetDataBase()
    {
    }
}
