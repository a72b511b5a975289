/*
 * Provides small value and record types, a tiled-image layout that computes per-level and
 * per-component sizes, a base for rendering document pages to WPF visuals and printing, and two
 * readers for tables inside a font file. IndexRange and CompoundLineRecord hold values in readonly
 * fields and define equality on them; CompoundLineRecord also round-trips a count-prefixed float
 * list through a stream. TileLayout copies image and tile geometry from an ImageSource when it is
 * built. Its other members then answer size questions for the tile named by tileColumn and
 * tileRow, which the class itself never assigns. ImageSourceBase2 transforms a document, then
 * passes it to a writer that subclasses create; it can also wrap pages as WPF elements or as a
 * DocumentPaginator. FilterSet and LookupTable4 each load one named table from a FontFile2, with a
 * fallback when the table is absent.
 */
using System;

/// <summary>
/// Pair of integer bounds; Length is End minus Start, so a range from 3 to 8 has length 5.
/// </summary>
internal readonly struct IndexRange : IEquatable<IndexRange>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int start;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int end;
    public IndexRange(int start, int end)
    {
        Guard2.RequireGreaterThanOrEqual(start, end, ResourceStrings.ResolveString(1898411590));
        this.start = start;
        this.end = end;
    }
    public int Start()
    {
        return start;
    }
    public int End()
    {
        return end;
    }
    public int Length()
    {
        return End() - Start();
    }
    /// <summary>
    /// Equality compares both bounds, so two ranges with the same start but different ends are
    /// unequal.
    /// </summary>
    public static bool operator ==(IndexRange left, IndexRange right)
    {
        return left.Equals(right);
    }
    public static bool operator !=(IndexRange left, IndexRange right)
    {
        return !left.Equals(right);
    }
    public bool Equals(IndexRange other)
    {
        return Start() == other.Start() && End() == other.End();
    }
    public override bool Equals(object obj)
    {
        // Unboxes only when obj is an IndexRange; any other type or null gives false.
        if (obj != null && obj is IndexRange)
        {
            IndexRange range = (IndexRange)obj;
            return Equals(range);
        }
        return false;
    }
    public override int GetHashCode()
    {
        // Combines the same two values that Equals compares, so equal ranges hash alike.
        return System.HashCode.Combine(Start(), End());
    }
    public override string ToString()
    {
        // The handler is sized for 16 literal characters and 2 formatted holes: the start and the
        // end, placed between three resource literals.
        System.Runtime.CompilerServices.DefaultInterpolatedStringHandler builder = new System.Runtime.CompilerServices.DefaultInterpolatedStringHandler(16, 2);
        builder.AppendLiteral(ResourceStrings.ResolveString(1898411640));
        builder.AppendFormatted(Start());
        builder.AppendLiteral(ResourceStrings.ResolveString(1898411620));
        builder.AppendFormatted(End());
        builder.AppendLiteral(ResourceStrings.ResolveString(1898434009));
        return builder.ToStringAndClear();
    }
    /// <summary>
    /// Moves only the start by delta and keeps the end, so the length shrinks by delta: the range
    /// from 2 to 10 offset by 3 becomes the range from 5 to 10.
    /// </summary>
    internal IndexRange Offset(int delta)
    {
        return new IndexRange(Start() + delta, End());
    }
    /// <summary>
    /// Moves the start by delta and sets the end from the new start plus length: the range from 2
    /// to 10 with delta 3 and length 4 becomes the range from 5 to 9.
    /// </summary>
    internal IndexRange Offset(int delta, int length)
    {
        return new IndexRange(Start() + delta, Start() + delta + length);
    }
}
/// <summary>
/// Record that holds a float array and serializes it as a UInt32 count followed by that many
/// singles.
/// </summary>
internal sealed class CompoundLineRecord : RecordBase, IEquatable<CompoundLineRecord>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float[] values;
    public CompoundLineRecord(float[] values)
    {
        this.values = values;
    }
    /// <summary>
    /// Used by Clone; the copy shares the same array instance, so the clone compares equal to the
    /// original.
    /// </summary>
    protected CompoundLineRecord(CompoundLineRecord original)
    {
        values = original.values;
    }
    protected Type EqualityContract()
    {
        return typeof(CompoundLineRecord);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public uint GetByteSize()
    {
        // Counts 4 bytes for the count prefix plus 4 bytes per float, matching what Write emits: 3
        // values give 16 bytes.
        return (uint)(Values().Length * 4 + 4);
    }
    public float[] Values()
    {
        return values;
    }
    public static CompoundLineRecord Read(System.IO.Stream stream)
    {
        // The count comes straight from the stream, so it is checked against the remaining bytes
        // before anything is sized from it.
        uint count = StreamExtensions5.ReadUInt32(stream);
        int capacity = 0;
        // On a seekable stream, a count that needs more than the remaining bytes fails at once:
        // with 10 bytes left, 10 / 4 = 2, so a count of 3 throws EndOfStreamException.
        if (stream.CanSeek)
        {
            long remaining = System.Math.Max(0L, stream.Length - stream.Position);
            if (count > (ulong)remaining / 4)
            {
                throw new System.IO.EndOfStreamException();
            }
            // Capacity stays 0 on a non-seekable stream, where the list grows as values are read
            // and a short stream fails inside ReadSingle instead.
            capacity = (int)count;
        }
        System.Collections.Generic.List<float> result = new System.Collections.Generic.List<float>(capacity);
        for (uint i = 0; i < count; i++)
        {
            result.Add(StreamExtensions5.ReadSingle(stream));
        }
        return new CompoundLineRecord(result.ToArray());
    }
    /// <summary>
    /// Applying this record leaves the render state unchanged.
    /// </summary>
    public void Apply(RenderState4 state) {}
    public void Write(System.IO.Stream stream)
    {
        StreamExtensions5.WriteUInt32(stream, (uint)Values().Length);
        foreach (float value in Values())
        {
            StreamExtensions5.WriteSingle(stream, value);
        }
    }
    /// <summary>
    /// Builds the record-style text: the type-name literal, an opening literal, the fields, a space
    /// when fields were written, and a closing brace.
    /// </summary>
    public override string ToString()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder(ResourceStrings.ResolveString(1898430786));
        builder.Append(ResourceStrings.ResolveString(1898437097));
        if (AppendFields(builder))
        {
            builder.Append(' ');
        }
        builder.Append('}');
        return builder.ToString();
    }
    /// <summary>
    /// Guards against deep recursion before appending the byte size and the values array.
    /// </summary>
    protected bool AppendFields(System.Text.StringBuilder builder)
    {
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append(ResourceStrings.ResolveString(1898430724));
        builder.Append(GetByteSize().ToString());
        builder.Append(ResourceStrings.ResolveString(1898432666));
        builder.Append(Values());
        return true;
    }
    public static bool operator !=(CompoundLineRecord left, CompoundLineRecord right)
    {
        return !(left == right);
    }
    public static bool operator ==(CompoundLineRecord left, CompoundLineRecord right)
    {
        // Reference-equal operands, including two nulls, are equal; otherwise a null left side
        // gives false, and a non-null one defers to Equals.
        return object.ReferenceEquals(left, right) || left is object && left.Equals(right);
    }
    public override int GetHashCode()
    {
        // Mixes the type hash with the array's default hash, which depends on the array instance
        // rather than its contents.
        return System.Collections.Generic.EqualityComparer<Type>.Default.GetHashCode(EqualityContract()) * -1521134295 + System.Collections.Generic.EqualityComparer<float[]>.Default.GetHashCode(values);
    }
    public override bool Equals(object obj)
    {
        return Equals(obj as CompoundLineRecord);
    }
    public bool Equals(CompoundLineRecord other)
    {
        // The default comparer for float[] compares array references, so two records with equal
        // but separate arrays are not equal.
        return object.ReferenceEquals(this, other) || other is object && EqualityContract() == other.EqualityContract() && System.Collections.Generic.EqualityComparer<float[]>.Default.Equals(values, other.values);
    }
    public CompoundLineRecord Clone()
    {
        return new CompoundLineRecord(this);
    }
    public void GetValues(out float[] result)
    {
        result = Values();
    }
}
/// <summary>
/// Tile grid geometry for a tiled image, plus quadtree leaf resolution. Size methods repeatedly
/// divide by 1 &lt;&lt; shift and round up, where shift is the gap between the maximum level and
/// the requested level.
/// </summary>
internal abstract class TileLayout : IBlockRenderer, IFontTable, IGlyphMap2
{
    /// <summary>
    /// Supplies decoding levels, code-block sizes and precinct sizes for the size methods and
    /// ResolveBlock.
    /// </summary>
    protected internal LookupContext context;
    /// <summary>
    /// Per component: when true, ResolveBlock takes the depth from the [0][0] table entry, adjusted
    /// by level.
    /// </summary>
    protected internal System.Boolean[] isBoundary;
    /// <summary>
    /// Per-component base added to the table entry when ResolveBlock sets a leaf's depth.
    /// </summary>
    protected internal System.Int32[] tileOrigin;
    protected internal TableSet[] tileTables;
    private static readonly System.String[][] groupNames;
    /// <summary>
    /// Per component, the top level that GetCountX/Y, GetRegionWidth/Height and ResolveBlock count
    /// shifts from.
    /// </summary>
    protected internal System.Int32[] levelShifts;
    protected internal System.Int32 tileCount;
    protected internal System.Int32 levelCount;
    /// <summary>
    /// Quadtree roots indexed by component, returned by GetBlock.
    /// </summary>
    protected internal QuadTreeNode[] blocks;
    protected internal System.Int32 width;
    protected internal System.Int32 height;
    protected internal System.Int32 originX;
    protected internal System.Int32 originY;
    protected internal System.Int32 firstTileX;
    protected internal System.Int32 firstTileY;
    protected internal System.Int32[] clipX;
    protected internal System.Int32[] clipY;
    /// <summary>
    /// Per-component start coordinates; GetCountX/Y subtract their rounded values from the tile's
    /// end coordinate.
    /// </summary>
    protected internal System.Int32[] validX;
    protected internal System.Int32[] validY;
    protected internal System.Int32 tileWidth;
    protected internal System.Int32 tileHeight;
    protected internal System.Int32 columnCount;
    protected internal System.Int32 rowCount;
    protected internal System.Int32 totalTiles;
    protected internal System.Int32 tileColumn;
    protected internal System.Int32 tileRow;
    protected internal ImageSource source;
    protected internal System.Int32 quality;
    protected internal System.Int32 bitDepth;
    protected internal System.Single ratio;
    protected internal System.Single bitsPerPixel;
    public abstract void SetPosition(System.Int32 column, System.Int32 row);
    public abstract void Reset();
    public abstract StateSnapshot DrawBlock(System.Int32 x, System.Int32 y, System.Int32 component, QuadTreeNode node, System.Int32 level, System.Int32 layer, StateSnapshot state);
    /// <summary>
    /// Stores the source and context, copies the image and tile geometry, and sizes the four clip
    /// and valid arrays to the source's tile count.
    /// </summary>
    protected internal TileLayout(ImageSource source, LookupContext context)
    {
        this.context = context;
        this.source = source;
        tileCount = source.GetTileCount();
        clipX = new int[tileCount];
        clipY = new int[tileCount];
        validX = new int[tileCount];
        validY = new int[tileCount];
        width = source.GetImageWidth();
        height = source.GetImageHeight();
        originX = source.GetImageOriginX();
        originY = source.GetImageOriginY();
        CoordinatePair origin = source.GetTileOrigin(null);
        firstTileX = origin.X;
        firstTileY = origin.Y;
        tileWidth = source.GetBorderX();
        tileHeight = source.GetBorderY();
        // Tile columns and rows are ceiling divisions of the span from the first tile to the image
        // end: with originX 0, width 100, firstTileX 0 and tileWidth 32, (100 + 31) / 32 gives 4
        // columns.
        columnCount = (originX + width - firstTileX + tileWidth - 1) / tileWidth;
        rowCount = (originY + height - firstTileY + tileHeight - 1) / tileHeight;
        totalTiles = columnCount * rowCount;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual System.Int32 SourceOriginX()
    {
        return source.SourceOriginX();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual System.Int32 SourceOriginY()
    {
        return source.SourceOriginY();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual System.Int32 GetTileCount()
    {
        return tileCount;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual System.Int32 GetTileIndex()
    {
        // Row-major index: in a grid 4 columns wide, column 1 of row 2 is tile 9.
        return tileRow * columnCount + tileColumn;
    }
    public static System.String[][] GetGroupNames()
    {
        return groupNames;
    }
    public virtual System.Int32 GetLevelCount()
    {
        return levelCount;
    }
    public virtual System.Single GetRatio()
    {
        return ratio;
    }
    public virtual System.Single ComputeBitsPerPixel()
    {
        // Computes bitDepth times 8 divided by the source's total width and height, then caches
        // the result in bitsPerPixel before returning it.
        bitsPerPixel = bitDepth * 8f / source.GetTotalWidth() / source.GetTotalHeight();
        return bitsPerPixel;
    }
    public virtual System.Int32 GetQuality()
    {
        return quality;
    }
    public virtual System.Int32 GetBitDepth()
    {
        return bitDepth;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual System.Int32 GetTileSizeX()
    {
        // Returns the X of the source's tile origin, the same value the constructor stored in
        // firstTileX.
        return source.GetTileOrigin(null).X;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual System.Int32 GetTileSizeY()
    {
        return source.GetTileOrigin(null).Y;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual System.Int32 GetBorderX()
    {
        return source.GetBorderX();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual System.Int32 GetBorderY()
    {
        return source.GetBorderY();
    }
    /// <summary>
    /// Returns the component's horizontal subsampling factor; GetRegionWidth divides by it.
    /// </summary>
    public System.Int32 GetLevelTileWidth(System.Int32 component)
    {
        return source.GetSubsamplingX(component);
    }
    public virtual System.Int32 GetLevelTileHeight(System.Int32 component)
    {
        return source.GetSubsamplingY(component);
    }
    /// <summary>
    /// Width of the current tile at a level: its right edge and its start, each divided by 2^shift
    /// and rounded up, then subtracted. For example, with start 32, end 64 and shift 1, 65 / 2 = 32
    /// minus 33 / 2 = 16 gives 16.
    /// </summary>
    public virtual System.Int32 GetTileSpanX(System.Int32 level)
    {
        // Levels are looked up for the current tile; a level above that tile's maximum throws.
        System.Int32 maxLevel = context.decodingLevels.GetTileLevels(GetTileIndex());
        if (level > maxLevel)
        {
            throw new System.ArgumentException(ResourceStrings.ResolveString(1898366014) + tileColumn.ToString() + ResourceStrings.ResolveString(1898420862) + tileRow.ToString());
        }
        System.Int32 start;
        System.Int32 shift = maxLevel - level;
        // The first column starts at the image origin, and later ones at their grid line; the last
        // column ends at the image edge rather than at the next grid line.
        start = tileColumn == 0 ? originX : firstTileX + tileColumn * tileWidth;
        return ((tileColumn < columnCount - 1 ? firstTileX + (tileColumn + 1) * tileWidth : originX + width) + (1 << shift) - 1) / (1 << shift) - (start + (1 << shift) - 1) / (1 << shift);
    }
    /// <summary>
    /// Same computation as GetTileSpanX on the vertical axis, using tileRow, firstTileY, tileHeight
    /// and originY.
    /// </summary>
    public virtual System.Int32 GetTileSpanY(System.Int32 level)
    {
        System.Int32 maxLevel = context.decodingLevels.GetTileLevels(GetTileIndex());
        if (level > maxLevel)
        {
            throw new System.ArgumentException(ResourceStrings.ResolveString(1898366014) + tileColumn.ToString() + ResourceStrings.ResolveString(1898420862) + tileRow.ToString());
        }
        System.Int32 start;
        System.Int32 shift = maxLevel - level;
        start = tileRow == 0 ? originY : firstTileY + tileRow * tileHeight;
        return ((tileRow < rowCount - 1 ? firstTileY + (tileRow + 1) * tileHeight : originY + height) + (1 << shift) - 1) / (1 << shift) - (start + (1 << shift) - 1) / (1 << shift);
    }
    /// <summary>
    /// Whole-image width at a level, using the default level count: ceil((originX + width) /
    /// 2^shift) minus ceil(originX / 2^shift). With originX 1, width 10 and shift 1, 6 - 1 gives 5.
    /// </summary>
    public virtual System.Int32 GetBandWidth(System.Int32 level)
    {
        System.Int32 maxLevel = context.decodingLevels.GetDefaultLevels();
        if (level > maxLevel)
        {
            throw new System.ArgumentException(ResourceStrings.ResolveString(1898366055));
        }
        System.Int32 shift = maxLevel - level;
        return (originX + width + (1 << shift) - 1) / (1 << shift) - (originX + (1 << shift) - 1) / (1 << shift);
    }
    public virtual System.Int32 GetBandHeight(System.Int32 level)
    {
        System.Int32 maxLevel = context.decodingLevels.GetDefaultLevels();
        if (level > maxLevel)
        {
            throw new System.ArgumentException(ResourceStrings.ResolveString(1898366055));
        }
        System.Int32 shift = maxLevel - level;
        return (originY + height + (1 << shift) - 1) / (1 << shift) - (originY + (1 << shift) - 1) / (1 << shift);
    }
    /// <summary>
    /// Image origin scaled down to a level and rounded up: originX 5 at shift 2 gives (5 + 3) / 4 =
    /// 2.
    /// </summary>
    public virtual System.Int32 GetLevelOriginX(System.Int32 level)
    {
        System.Int32 maxLevel = context.decodingLevels.GetDefaultLevels();
        if (level > maxLevel)
        {
            throw new System.ArgumentException(ResourceStrings.ResolveString(1898366055));
        }
        System.Int32 shift = maxLevel - level;
        return (originX + (1 << shift) - 1) / (1 << shift);
    }
    public virtual System.Int32 GetLevelOriginY(System.Int32 level)
    {
        System.Int32 maxLevel = context.decodingLevels.GetDefaultLevels();
        if (level > maxLevel)
        {
            throw new System.ArgumentException(ResourceStrings.ResolveString(1898366055));
        }
        System.Int32 shift = maxLevel - level;
        return (originY + (1 << shift) - 1) / (1 << shift);
    }
    /// <summary>
    /// Only valid for the current tile; any other index throws InvalidOperationException.
    /// </summary>
    public System.Int32 GetCountX(System.Int32 tileIndex, System.Int32 component, System.Int32 level)
    {
        System.Int32 current = GetTileIndex();
        if (tileIndex != current)
        {
            throw new System.InvalidOperationException(ResourceStrings.ResolveString(1898366163));
        }
        System.Int32 shift = levelShifts[component] - level;
        // Divides the tile's end coordinate by the component subsampling and rounds up, scales
        // that by 2^shift and rounds up, then subtracts validX[component] scaled the same way.
        return (((tileColumn < columnCount - 1 ? firstTileX + (tileColumn + 1) * tileWidth : originX + width) + source.GetSubsamplingX(component) - 1) / source.GetSubsamplingX(component) + (1 << shift) - 1) / (1 << shift) - (validX[component] + (1 << shift) - 1) / (1 << shift);
    }
    public System.Int32 GetCountY(System.Int32 tileIndex, System.Int32 component, System.Int32 level)
    {
        System.Int32 current = GetTileIndex();
        if (tileIndex != current)
        {
            throw new System.InvalidOperationException(ResourceStrings.ResolveString(1898366163));
        }
        System.Int32 shift = levelShifts[component] - level;
        return (((tileRow < rowCount - 1 ? firstTileY + (tileRow + 1) * tileHeight : originY + height) + source.GetSubsamplingY(component) - 1) / source.GetSubsamplingY(component) + (1 << shift) - 1) / (1 << shift) - (validY[component] + (1 << shift) - 1) / (1 << shift);
    }
    /// <summary>
    /// Whole-image width for one component at a level: both image edges are divided by the
    /// subsampling and by 2^shift, each rounded up, then subtracted; the shift uses that
    /// component's own level count.
    /// </summary>
    public System.Int32 GetOffsetX(System.Int32 component, System.Int32 level)
    {
        System.Int32 start;
        System.Int32 shift = context.decodingLevels.GetComponentLevels(component) - level;
        start = (originX + source.GetSubsamplingX(component) - 1) / source.GetSubsamplingX(component);
        return ((originX + width + source.GetSubsamplingX(component) - 1) / source.GetSubsamplingX(component) + (1 << shift) - 1) / (1 << shift) - (start + (1 << shift) - 1) / (1 << shift);
    }
    public System.Int32 GetOffsetY(System.Int32 component, System.Int32 level)
    {
        System.Int32 start;
        System.Int32 shift = context.decodingLevels.GetComponentLevels(component) - level;
        start = (originY + source.GetSubsamplingY(component) - 1) / source.GetSubsamplingY(component);
        return ((originY + height + source.GetSubsamplingY(component) - 1) / source.GetSubsamplingY(component) + (1 << shift) - 1) / (1 << shift) - (start + (1 << shift) - 1) / (1 << shift);
    }
    /// <summary>
    /// Fills and returns target when one is given, avoiding an allocation; otherwise returns a new
    /// pair holding the current column and row.
    /// </summary>
    public CoordinatePair GetTileCoordinates(CoordinatePair target)
    {
        if (target != null)
        {
            target.X = tileColumn;
            target.Y = tileRow;
            return target;
        }
        return new CoordinatePair(tileColumn, tileRow);
    }
    /// <summary>
    /// A level above the component's levelShifts entry gives a negative shift and throws.
    /// </summary>
    public System.Int32 GetRegionWidth(System.Int32 component, System.Int32 level)
    {
        System.Int32 shift = levelShifts[component] - level;
        if (shift < 0)
        {
            throw new System.ArgumentException(ResourceStrings.ResolveString(1898366014) + tileColumn.ToString() + ResourceStrings.ResolveString(1898420862) + tileRow.ToString());
        }
        // Takes the later of the tile start and the image origin, divides by the subsampling and
        // rounds up, then divides by 2^shift and rounds up again.
        return (int)System.Math.Ceiling((int)System.Math.Ceiling((double)System.Math.Max(firstTileX + tileColumn * tileWidth, originX) / GetLevelTileWidth(component)) / (double)(1 << shift));
    }
    public System.Int32 GetRegionHeight(System.Int32 component, System.Int32 level)
    {
        System.Int32 shift = levelShifts[component] - level;
        if (shift < 0)
        {
            throw new System.ArgumentException(ResourceStrings.ResolveString(1898366014) + tileColumn.ToString() + ResourceStrings.ResolveString(1898420862) + tileRow.ToString());
        }
        return (int)System.Math.Ceiling((int)System.Math.Ceiling((double)System.Math.Max(firstTileY + tileRow * tileHeight, originY) / GetLevelTileHeight(component)) / (double)(1 << shift));
    }
    /// <summary>
    /// Reuses target like GetTileCoordinates, but reports the column and row counts.
    /// </summary>
    public CoordinatePair GetGridSize(CoordinatePair target)
    {
        if (target != null)
        {
            target.X = columnCount;
            target.Y = rowCount;
            return target;
        }
        return new CoordinatePair(columnCount, rowCount);
    }
    public System.Int32 GetGridSize()
    {
        return columnCount * rowCount;
    }
    /// <summary>
    /// The tile index must be the current tile. The component is range-checked against tileCount
    /// before indexing blocks.
    /// </summary>
    public QuadTreeNode GetBlock(System.Int32 tileIndex, System.Int32 component)
    {
        if (tileIndex != GetTileIndex())
        {
            throw new System.ArgumentException(ResourceStrings.ResolveString(1898366268));
        }
        if (component < 0 || component >= tileCount)
        {
            throw new System.ArgumentException(ResourceStrings.ResolveString(1898366320));
        }
        return blocks[component];
    }
    /// <summary>
    /// Checks the 'B' argument keys against the first entry of each group name list, then returns a
    /// BitmapLayout.
    /// </summary>
    public static TileLayout Create(IByteStream stream, ImageSource source, Arguments arguments, LookupContext context, System.Boolean enabled, IProgress progress)
    {
        arguments.ValidateKeys('B', Arguments.FirstElements(GetGroupNames()));
        return new BitmapLayout(source, stream, context, arguments, enabled, progress);
    }
    public System.Int32 GetCodeLengthX(System.Int32 tileIndex, System.Int32 component, System.Int32 resolution)
    {
        return context.codeBlockSizes.GetWidth(tileIndex, component, resolution);
    }
    public System.Int32 GetCodeLengthY(System.Int32 tileIndex, System.Int32 component, System.Int32 resolution)
    {
        return context.codeBlockSizes.GetHeight(tileIndex, component, resolution);
    }
    /// <summary>
    /// Walks the quadtree depth-first and visits the four children in order. Each leaf gets its
    /// cell size, cell counts and depth; inner nodes only recurse.
    /// </summary>
    protected internal virtual void ResolveBlock(System.Int32 component, QuadTreeNode node)
    {
        System.Int32 position;
        System.Int32 tileIndex = GetTileIndex();
        System.Int32 codeLogX;
        System.Int32 codeLogY;
        System.Int32 precinctLogX;
        System.Int32 precinctLogY;
        System.Int32 baseX;
        System.Int32 baseY;
        System.Int32 resolution = node.resolution;
        // Precinct sizes are read with a fixed first argument of 3 for the current tile and this
        // component.
        System.Int32 precinctWidth = context.precinctSizes.GetWidth(3, tileIndex, component);
        System.Int32 precinctHeight = context.precinctSizes.GetHeight(3, tileIndex, component);
        if (!node.hasChildren)
        {
            if (source.HasPrecincts())
            {
                codeLogX = IntegerMath.FloorLog2(GetCodeLengthX(tileIndex, component, resolution));
                codeLogY = IntegerMath.FloorLog2(GetCodeLengthY(tileIndex, component, resolution));
                precinctLogX = IntegerMath.FloorLog2(precinctWidth);
                precinctLogY = IntegerMath.FloorLog2(precinctHeight);
                // The cell size is the smaller power of two of the precinct and the code block.
                // Above resolution 0, the code-block exponent is reduced by one: precinct log 5
                // and code log 6 at resolution 2 give 1 << 5 = 32.
                if (node.resolution == 0)
                {
                    node.cellWidth = precinctLogX < codeLogX ? 1 << precinctLogX : 1 << codeLogX;
                    node.cellHeight = precinctLogY < codeLogY ? 1 << precinctLogY : 1 << codeLogY;
                }
                else
                {
                    node.cellWidth = precinctLogX < codeLogX - 1 ? 1 << precinctLogX : 1 << codeLogX - 1;
                    node.cellHeight = precinctLogY < codeLogY - 1 ? 1 << precinctLogY : 1 << codeLogY - 1;
                }
            }
            else
            {
                // Here the precinct sizes are used directly, without being reduced to powers of
                // two.
                node.cellWidth = precinctWidth;
                node.cellHeight = precinctHeight;
            }
            // The pair is created once and then reused on later passes.
            if (node.cellCounts == null)
            {
                node.cellCounts = new CoordinatePair();
            }
            // An empty node has no cells in either direction.
            if (node.width == 0 || node.height == 0)
            {
                node.cellCounts.X = 0;
                node.cellCounts.Y = 0;
            }
            else
            {
                System.Int32 sourceX = SourceOriginX();
                System.Int32 sourceY = SourceOriginY();
                baseX = sourceX;
                baseY = sourceY;
                // Orientation 0 keeps both source origins; 1 zeroes X, 2 zeroes Y and 3 zeroes
                // both. Any other value throws.
                switch (node.orientation)
                {
                    case 1:
                        baseX = 0;
                        break;
                    case 2:
                        baseY = 0;
                        break;
                    case 3:
                        baseX = 0;
                        baseY = 0;
                        break;
                    default:
                        throw new System.InvalidOperationException(ResourceStrings.ResolveString(1898366355));
                    case 0:
                        break;
                }
                // Positions left of or above the chosen base are rejected, which keeps the integer
                // divisions below working on non-negative values.
                if (node.x - baseX < 0 || node.y - baseY < 0)
                {
                    throw new System.ArgumentException(ResourceStrings.ResolveString(1898366391));
                }
                // Counts the cells the node touches. Adding one cell width and then subtracting 1
                // from the first cell index cancel out. For example, offset 10, cell 8 and width
                // 20 give position 18, and (18 + 19) / 8 - (18 / 8 - 1) = 4 - 1 = 3 cells.
                position = node.x - baseX + node.cellWidth;
                node.cellCounts.X = (position + node.width - 1) / node.cellWidth - (position / node.cellWidth - 1);
                position = node.y - baseY + node.cellHeight;
                node.cellCounts.Y = (position + node.height - 1) / node.cellHeight - (position / node.cellHeight - 1);
            }
            // For these components the depth ignores resolution and orientation; it uses the
            // [0][0] entry minus the number of levels between the component's top level and the
            // node's level.
            if (isBoundary[component])
            {
                node.depth = tileOrigin[component] + (tileTables[component].glyphIndexTables[0][0] - (levelShifts[component] - node.levelIndex)) - 1;
                return;
            }
            // Otherwise the depth comes from the table entry for the node's resolution and
            // orientation; both paths add tileOrigin and subtract 1.
            node.depth = tileOrigin[component] + tileTables[component].glyphIndexTables[node.resolution][node.orientation] - 1;
            return;
        }
        ResolveBlock(component, (QuadTreeNode)(object)node.GetFirstChild());
        ResolveBlock(component, (QuadTreeNode)(object)node.GetSecondChild());
        ResolveBlock(component, (QuadTreeNode)(object)node.GetThirdChild());
        ResolveBlock(component, (QuadTreeNode)(object)node.GetFourthChild());
    }
}
/// <summary>
/// Base for writers that render document pages through WPF. Subclasses supply the document
/// transform and the concrete writer.
/// </summary>
internal abstract class ImageSourceBase2 : PdfWriterBase2
{
    protected readonly object options;
    protected abstract IDocumentModel Transform(IDocumentModel document);
    protected abstract ImageSourceBase2.ImageWriterBase CreateWriter(System.String name, System.IO.Stream stream);
    protected ImageSourceBase2(System.Object options)
    {
        this.options = options;
    }
    /// <summary>
    /// Verifies the print policy first, then transforms the document. The writer receives metadata
    /// before the document and is disposed even if writing throws.
    /// </summary>
    public void Write(IDocumentModel document, System.String name, System.IO.Stream stream)
    {
        Checks.PrintPolicy.Verify(true, true);
        document = Transform(document);
        using (ImageSourceBase2.ImageWriterBase writer = CreateWriter(name, stream))
        {
            writer.WriteMetadata(document.GetSettings());
            writer.WriteDocument(document);
        }
    }
    /// <summary>
    /// Scales by 4/3 (96 / 72), so 72 becomes 96.
    /// </summary>
    protected static System.Double ToPoints(System.Double value)
    {
        return value * 1.3333333333333333;
    }
    protected static System.Windows.Size GetPageSize(IDocumentModel document, System.Int32 pageIndex)
    {
        DoubleSize size = document.GetPage(pageIndex);
        return new System.Windows.Size(ToPoints(size.GetWidth()), ToPoints(size.GetHeight()));
    }
    /// <summary>
    /// Any NaN margin gives Rect.Empty. Otherwise the rectangle starts at the left and top margins
    /// and spans the page minus both margins: width 600 with margins 50 and 50 gives 500, scaled to
    /// about 666.7.
    /// </summary>
    protected static System.Windows.Rect GetContentBounds(IDocumentModel document, System.Int32 pageIndex, System.Object options)
    {
        EdgeThickness margins = document.GetPageObject(pageIndex, options);
        if (margins.HasNaN())
        {
            return System.Windows.Rect.Empty;
        }
        DoubleSize size = document.GetPage(pageIndex);
        return new System.Windows.Rect(ToPoints(margins.GetLeft()), ToPoints(margins.GetTop()), ToPoints(size.GetWidth() - (margins.GetLeft() + margins.GetRight())), ToPoints(size.GetHeight() - (margins.GetTop() + margins.GetBottom())));
    }
    /// <summary>
    /// The document writes the page into the recorder through SetPageProperty, and the recorder's
    /// visual is then returned.
    /// </summary>
    protected static System.Windows.Media.DrawingVisual RenderPage(IDocumentModel document, System.Int32 pageIndex, System.Object options)
    {
        VisualRecorder recorder = new VisualRecorder();
        document.SetPageProperty(pageIndex, recorder, options);
        return recorder.GetVisual();
    }
    public static System.Windows.FrameworkElement CreatePageElement(IDocumentModel document, System.Int32 pageIndex, System.Object options)
    {
        return new ImageSourceBase2.VisualHost(RenderPage(document, pageIndex, options), GetPageSize(document, pageIndex));
    }
    /// <summary>
    /// Element that hosts one visual and takes its fixed width and height from the page size.
    /// </summary>
    private sealed class VisualHost : System.Windows.FrameworkElement
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly System.Windows.Media.Visual visual;
        public VisualHost(System.Windows.Media.Visual visual, System.Windows.Size size)
        {
            this.visual = visual;
            base.Width = size.Width;
            base.Height = size.Height;
            // Registering the visual as both a visual and a logical child lets layout, rendering
            // and element-tree walks reach it.
            base.AddVisualChild(this.visual);
            base.AddLogicalChild(this.visual);
        }
        protected override System.Int32 VisualChildrenCount
        {
            get
            {
                return 1;
            }
        }
        /// <summary>
        /// Index 0 is the only valid child; any other index throws.
        /// </summary>
        protected override System.Windows.Media.Visual GetVisualChild(System.Int32 index)
        {
            if (index != 0)
            {
                throw new System.ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898151986), (object)index, default);
            }
            return visual;
        }
    }
    /// <summary>
    /// Paginator over a document model that renders each page on demand and forwards every
    /// IDocumentModel member to the wrapped document.
    /// </summary>
    protected sealed class PrintPaginator : System.Windows.Documents.DocumentPaginator, IDocumentModel
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly IDocumentModel document;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly object options;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly System.String name;
        internal PrintPaginator(IDocumentModel document, System.Object options, System.String name)
        {
            this.document = document;
            this.options = options;
            this.name = name;
        }
        public override System.Windows.Documents.IDocumentPaginatorSource Source
        {
            get
            {
                // Returns the document info only when it also implements IDocumentPaginatorSource;
                // otherwise returns null.
                System.Windows.Documents.IDocumentPaginatorSource source = (object)document.GetDocumentInfo() as System.Windows.Documents.IDocumentPaginatorSource;
                if (!object.ReferenceEquals(source, null))
                {
                    return source;
                }
                return default;
            }
        }
        public override System.Boolean IsPageCountValid
        {
            get
            {
                // The page count comes straight from the document, so it is always reported as
                // final.
                return true;
            }
        }
        public override System.Int32 PageCount
        {
            get
            {
                return document.PageCount;
            }
        }
        public override System.Windows.Size PageSize
        {
            get
            {
                // Reports the first page's size for the whole document; setting a size is not
                // supported.
                return ImageSourceBase2.GetPageSize(document, 0);
            }
            set
            {
                throw new System.NotSupportedException();
            }
        }
        public override System.Windows.Documents.DocumentPage GetPage(System.Int32 pageNumber)
        {
            // The page rectangle starts at the origin and is used for the size, the bleed box and
            // the content box.
            System.Windows.Rect bounds = new System.Windows.Rect(ImageSourceBase2.GetPageSize(document, pageNumber));
            return new System.Windows.Documents.DocumentPage(ImageSourceBase2.RenderPage(document, pageNumber, options), bounds.Size, bounds, bounds);
        }
        public sealed override System.String ToString()
        {
            // Returns the name given at construction.
            return name;
        }
        IDataHolder IDocumentModel.GetDocumentInfo()
        {
            return document.GetDocumentInfo();
        }
        MetadataBase IDocumentModel.GetSettings()
        {
            return document.GetSettings();
        }
        System.Int32 IDocumentModel.GetRevision()
        {
            return document.GetRevision();
        }
        IDocumentModel IDocumentModel.Clone()
        {
            return document.Clone();
        }
        DoubleSize IDocumentModel.GetPage(System.Int32 pageIndex)
        {
            return document.GetPage(pageIndex);
        }
        EdgeThickness IDocumentModel.GetPageObject(System.Int32 pageIndex, System.Object options)
        {
            return document.GetPageObject(pageIndex, options);
        }
        void IDocumentModel.SetPageProperty(System.Int32 pageIndex, System.Object target, System.Object options)
        {
            document.SetPageProperty(pageIndex, target, options);
        }
        ImageMetadataBase IDocumentModel.ApplyPageStyle(System.Int32 pageIndex, ImageMetadataBase metadata)
        {
            return document.ApplyPageStyle(pageIndex, metadata);
        }
        System.Object IDocumentModel.GetService(System.Type serviceType)
        {
            return document.GetService(serviceType);
        }
    }
    /// <summary>
    /// Writer base whose metadata and dispose steps do nothing by default, so subclasses override
    /// only what they need.
    /// </summary>
    protected abstract class ImageWriterBase : IDisposable
    {
        public abstract void WriteDocument(IDocumentModel document);
        protected ImageWriterBase() {}
        public virtual void WriteMetadata(MetadataBase metadata) {}
        public virtual void Dispose() {}
    }
}
/// <summary>
/// Holds glyph offset setters loaded from a font table and applies their combined offset to a pair
/// of glyphs.
/// </summary>
internal sealed class FilterSet : ReservedBase
{
    private readonly OffsetSetter[] offsetSetters;
    public FilterSet(OffsetSetter[] offsetSetters)
    {
        this.offsetSetters = offsetSetters;
    }
    public System.Int32 Count()
    {
        return offsetSetters.Length;
    }
    /// <summary>
    /// A font without the table gets an empty set, and every lookup on it returns false.
    /// </summary>
    public static FilterSet Load(FontFile2 font)
    {
        ByteReader reader;
        if (font.TryOpenTable(ResourceStrings.ResolveString(1898421833), out reader))
        {
            using (reader)
            {
                return Load(reader);
            }
        }
        return new FilterSet(Array.Empty<OffsetSetter>());
    }
    public static FilterSet Load(ByteReader reader)
    {
        // The first UInt16 is read and discarded; the next gives the number of setters.
        reader.ReadUInt16();
        System.UInt16 count = reader.ReadUInt16();
        System.Collections.Generic.List<OffsetSetter> setters = new System.Collections.Generic.List<OffsetSetter>(count);
        for (System.Int32 i = 0; i < count; i++)
        {
            // Setters that Create returns as null are dropped, so Count can be smaller than the
            // count read from the table.
            OffsetSetter setter = OffsetSetter.Create(reader);
            if (setter != null)
            {
                setters.Add(setter);
            }
        }
        return new FilterSet(System.Linq.Enumerable.ToArray(setters));
    }
    /// <summary>
    /// Looks up the offset for the glyphs at positions first and second. If one is found, it is
    /// applied to the second glyph, with each component truncated to Int16.
    /// </summary>
    public void ApplyEdge(ShapingContext context, AnnotationCollection glyphs, System.Int32 first, System.Int32 second)
    {
        if (Count() == 0 || glyphs.Count() == 0)
        {
            return;
        }
        System.UInt16 firstGlyph = glyphs[first].GetGlyphId();
        System.UInt16 secondGlyph = glyphs[second].GetGlyphId();
        System.Numerics.Vector2 offset;
        if (TryGetOffset(firstGlyph, secondGlyph, out offset))
        {
            glyphs.SetOffset(context, second, secondGlyph, (System.Int16)offset.X, (System.Int16)offset.Y);
        }
    }
    public System.Boolean TryGetOffset(System.UInt16 first, System.UInt16 second, out System.Numerics.Vector2 offset)
    {
        offset = System.Numerics.Vector2.Zero;
        // Glyph id 0 never matches.
        if (Count() == 0 || first == 0 || second == 0)
        {
            return false;
        }
        System.Boolean found = false;
        // Every setter is called, and the offset is passed by reference, so each one sees the
        // changes made by earlier setters. The result is true if any of them matched.
        foreach (OffsetSetter setter in offsetSetters)
        {
            found |= setter.TryApplyOffset(first, second, ref offset);
        }
        return found;
    }
}
/// <summary>
/// Maps a UInt16 key to a slice of entries, using ranges of (key, start index, length).
/// </summary>
internal sealed class LookupTable4 : ReservedBase
{
    private readonly Triangle[] ranges;
    private readonly ImageSize[] entries;
    public LookupTable4(Triangle[] ranges, ImageSize[] entries)
    {
        this.ranges = ranges;
        this.entries = entries;
    }
    public static LookupTable4 Load(FontFile2 font)
    {
        ByteReader reader;
        if (font.TryOpenTable(ResourceStrings.ResolveString(1898426686), out reader))
        {
            using (reader)
            {
                return Load(reader);
            }
        }
        // A missing table gives null here, not an empty table.
        return default;
    }
    /// <summary>
    /// Scans the ranges in order and uses the first one whose key matches, returning a span over
    /// the shared entries array. With no match, the span is empty.
    /// </summary>
    internal System.Span<ImageSize> GetEntries(System.UInt16 key)
    {
        foreach (Triangle range in ranges)
        {
            if (range.GetFirstIndex() == key)
            {
                return System.MemoryExtensions.AsSpan(entries, range.GetSecondIndex(), range.GetThirdIndex());
            }
        }
        return System.Span<ImageSize>.Empty;
    }
    public static LookupTable4 Load(ByteReader reader)
    {
        // Header: a UInt16 that is skipped, the range count, the offsets of the range and entry
        // arrays, then the entry count.
        reader.ReadUInt16();
        int i, j;
        System.UInt16 rangeCount = reader.ReadUInt16();
        System.UInt16 entryCount;
        Triangle[] rangeList;
        ImageSize[] entryList;
        System.UInt32 rangeOffset = reader.ReadUInt32();
        System.UInt32 entryOffset = reader.ReadUInt32();
        entryCount = reader.ReadUInt16();
        // Both arrays are located by seeking from the start of the reader, so the offsets count
        // from the beginning of the table.
        reader.Seek(rangeOffset, System.IO.SeekOrigin.Begin);
        rangeList = new Triangle[rangeCount];
        entryList = new ImageSize[entryCount];
        // Each range takes three UInt16 values: the key, the start index and the length.
        for (i = 0; i < rangeCount; i++)
        {
            System.UInt16 first = reader.ReadUInt16();
            System.UInt16 second = reader.ReadUInt16();
            System.UInt16 third = reader.ReadUInt16();
            rangeList[i] = new Triangle(first, second, third);
        }
        reader.Seek(entryOffset, System.IO.SeekOrigin.Begin);
        // Each entry takes two UInt16 values.
        for (j = 0; j < entryCount; j++)
        {
            System.UInt16 first = reader.ReadUInt16();
            System.UInt16 second = reader.ReadUInt16();
            entryList[j] = new ImageSize(first, second);
        }
        return new LookupTable4(rangeList, entryList);
    }
}
