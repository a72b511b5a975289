/*
 * An abstract entry covering a range of 16-bit indexes drawn from a CmapPlatform source. The base
 * class only stores the source and the start and end values, which cannot change after
 * construction. Subclasses resolve one index against font metrics and list the indexes they cover.
 */
using System;

internal abstract class SymbolEntryBase
{
    #region Constructors

    /// <summary>
    /// Leaves the source at its default and both indexes at 0.
    /// </summary>
    public SymbolEntryBase() { }

    public SymbolEntryBase(CmapPlatform source, UInt16 startIndex, UInt16 endIndex)
    {
        this.source = source;
        this.startIndex = startIndex;
        this.endIndex = endIndex;
    }
    #endregion
    #region PublicAbstractMethods

    /// <summary>
    /// Returns whether an index was found and gives it through the out parameter.
    /// </summary>
    public abstract Boolean TryResolve(FontMetrics2 metrics, out UInt16 index);

    public abstract System.Collections.Generic.IEnumerable<Int32> EnumerateIndices();
    #endregion

    private readonly UInt16 endIndex;

    private readonly CmapPlatform source;

    private readonly UInt16 startIndex;

    public UInt16 GetEndIndex()
    {
        return this.endIndex;
    }

    public CmapPlatform GetSource()
    {
        return this.source;
    }

    public UInt16 GetStartIndex()
    {
        return this.startIndex;
    }
}
