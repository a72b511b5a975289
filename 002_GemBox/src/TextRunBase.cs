/*
 * Base for text runs that refer to one position, Index, within a parent GlyphIndexTable.
 */
using System;

internal abstract class TextRunBase
{
    protected internal GlyphIndexTable Parent;
    protected internal int Index;
    protected internal static readonly string NewLine = Environment.NewLine;
    protected internal TextRunBase(GlyphIndexTable parent, int index)
    {
        Parent = parent;
        Index = index;
    }
}
