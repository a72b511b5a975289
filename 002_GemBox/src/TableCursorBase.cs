/*
 * Abstract base that fulfils three interfaces mostly by forwarding each call to an IGlyphMap2,
 * while subclasses supply IsMapped, GetMappedIndex and MapCode. The lookup context supplies
 * codeCount once at construction and resolves indices for ResolveIndex and GetOffsetFor. The
 * selected code space is the one piece of state the getters share: set it with SelectCodeSpace
 * before calling GetMarginLeft, GetMarginRight, GetStride or GetCount, which pass it on. Several
 * measurements first read a cell's awqs through CellAt's glyph-map call and then feed that size to
 * a second call.
 */
using System;

internal abstract class TableCursorBase : IEncodingMap, ICodeMap, IDrawingMetrics
{
    protected internal LookupContext lookupContext;

    protected internal IGlyphMap2 glyphMap;

    /// <summary>
    /// Starts at 0 and changes only through SelectCodeSpace.
    /// </summary>
    protected internal int codeSpace;

    /// <summary>
    /// Read once in the constructor and not refreshed by this class.
    /// </summary>
    protected internal int codeCount;

    protected internal TableCursorBase(IGlyphMap2 glyphMap, LookupContext lookupContext)
    {
        this.glyphMap = glyphMap;
        this.lookupContext = lookupContext;
        // A null lookupContext fails here with a NullReferenceException, since akga is read at
        // once.
        this.codeCount = lookupContext.akga.__n138fe020a7afb2594a919196();
    }

    public abstract bool IsMapped(int code, int index);

    public abstract int GetMappedIndex(int index);

    public abstract int MapCode(int code);

    /// <summary>
    /// Only negatives are rejected; no upper bound is checked here.
    /// </summary>
    public virtual void SelectCodeSpace(int value)
    {
        if (value < 0)
            throw new ArgumentException("Invalid container index.");

        this.codeSpace = value;
    }

    /// <summary>
    /// Scans every column of the row given by GetMarginBottom and keeps the smallest awqs, then
    /// passes that minimum to a glyph-map call. The loop bound is the same glyph-map value that
    /// GetMarginTop returns. For example, awqs values 12, 7 and 9 give 7. Because the minimum
    /// starts at 10000, no value above 10000 is ever passed, and with zero columns 10000 itself is
    /// passed.
    /// </summary>
    public virtual int GetWidth()
    {
        int index, minimum, size;
        int row = this.GetMarginBottom();
        minimum = 10000;

        int count = this.glyphMap.__n2a9ab91fd76a431bca7e6b1c();
        for (index = 0; index < count; index++)
        {
            size = this.glyphMap.__n0de27daf7c94ddf215fa0a3c(row, index).awqs;
            if (size < minimum)
                minimum = size;
        }

        return this.glyphMap.__nf1e29ccfcedd43d3b1829f48(minimum);
    }

    /// <summary>
    /// Runs the same minimum scan as GetWidth; only the final glyph-map call on the minimum
    /// differs.
    /// </summary>
    public virtual int GetHeight()
    {
        int index, minimum, size;
        int row = this.GetMarginBottom();
        minimum = 10000;

        int count = this.glyphMap.__n2a9ab91fd76a431bca7e6b1c();
        for (index = 0; index < count; index++)
        {
            size = this.glyphMap.__n0de27daf7c94ddf215fa0a3c(row, index).awqs;
            if (size < minimum)
                minimum = size;
        }

        return this.glyphMap.__n293d8f105c132975c828a86c(minimum);
    }

    public virtual int GetOffsetX() => this.glyphMap.__n743b9d169b8dfe759353fb44();

    public virtual int GetOffsetY() => this.glyphMap.__n91b781537c009b589263a947();

    public virtual int GetMarginLeft() => this.glyphMap.__nb0d71590423afb931727fed3(this.codeSpace);

    public virtual int GetMarginRight() => this.glyphMap.__ndfb9f55115b9b5bf8c4f70fd(this.codeSpace);

    public virtual int GetMarginTop() => this.glyphMap.__n2a9ab91fd76a431bca7e6b1c();

    public virtual int GetMarginBottom() => this.glyphMap.__n8d42246762eb1d53b445d6bf();

    public virtual int GetStride() => this.glyphMap.__n85889f356b0cf3ee58a204a9(this.codeSpace);

    public virtual int GetCount() => this.glyphMap.__n3e59002a7ea118c16cbafeb9(this.codeSpace);

    public virtual int GetSpacing() => this.glyphMap.__na34eff2ed509ba3a7e83914c();

    public virtual int GetPadding() => this.glyphMap.__n7f7e516cb00026d9cdff3379();

    public virtual int GetValueAt(int index) => this.glyphMap.__nb5a96c7ce372e1ab88c2f51d(index);

    public virtual int GetRawValueAt(int index) => this.glyphMap.__n4227faad3c394c5665eba34c(index);

    /// <summary>
    /// The cell's awqs is looked up first because the glyph-map call takes it along with the row
    /// and column; GetRange follows the same steps.
    /// </summary>
    public virtual int SetRange(int row, int column)
    {
        int size = this.glyphMap.__n0de27daf7c94ddf215fa0a3c(row, column).awqs;
        return this.glyphMap.__nbe2e02bb00ef44a1ac51f5a0(row, column, size);
    }

    public virtual int GetRange(int row, int column)
    {
        int size = this.glyphMap.__n0de27daf7c94ddf215fa0a3c(row, column).awqs;
        return this.glyphMap.__n58f020cc0db49a768a2135ad(row, column, size);
    }

    /// <summary>
    /// The lookup context resolves the index first, and both the original and the resolved values
    /// go to the glyph map. GetOffsetFor repeats this with a different glyph-map call.
    /// </summary>
    public virtual int ResolveIndex(int index)
    {
        int resolved = this.lookupContext.akga.__nf73072ac8909ab013fd4aa44(index);
        return this.glyphMap.__n133c7f0c447d1abbfbee72ff(index, resolved);
    }

    public virtual int GetOffsetFor(int index)
    {
        int resolved = this.lookupContext.akga.__nf73072ac8909ab013fd4aa44(index);
        return this.glyphMap.__nf960be1d23e82ef476a6bf38(index, resolved);
    }

    public virtual void SetValueAt(int index, int value) => this.glyphMap.__na6df194ea0c2418306bb1508(index, value);

    public virtual void ClearValues() => this.glyphMap.__nab79137289379114b1dd7cca();

    public virtual CoordinatePair Transform(CoordinatePair point) => this.glyphMap.__n91b9a9cf8d12220e572efcae(point);

    /// <summary>
    /// Uses the cell in the GetMarginBottom row, like the GetWidth scan, but only at the given
    /// column; GetScaledInverse differs only in its last call.
    /// </summary>
    public virtual int GetScaled(int index)
    {
        int row = this.GetMarginBottom();
        int size = this.glyphMap.__n0de27daf7c94ddf215fa0a3c(row, index).awqs;
        return this.glyphMap.__na0f3b18493e2089e99347353(index, size);
    }

    public virtual int GetScaledInverse(int index)
    {
        int row = this.GetMarginBottom();
        int size = this.glyphMap.__n0de27daf7c94ddf215fa0a3c(row, index).awqs;
        return this.glyphMap.__n93aaa1f4f568ecf7af23b1a5(index, size);
    }

    public virtual CoordinatePair TransformBack(CoordinatePair point) => this.glyphMap.__n5e1286f81beb763c450a899d(point);

    public virtual int GetDefault() => this.glyphMap.__n5e1286f81beb763c450a899d();

    public virtual QuadTreeNode CellAt(int row, int column) => this.glyphMap.__n0de27daf7c94ddf215fa0a3c(row, column);
}
