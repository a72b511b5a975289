/*
 * Holds the data for one glyph: its index, two jagged byte arrays, a buffer and a length, plus an
 * optional cached integer and a label that callers set. CreateGeometry and Draw each build a new
 * GlyphRenderer from the same stored data and use it once. Each releases the renderer in a finally
 * block, so it is released even when building or rendering throws. Because this is a mutable
 * struct, SetCachedValue and the Label setter change only the copy they are called on.
 */
#nullable disable
using System;
using System.Diagnostics;
using System.Numerics;
using GemBox.Document;


internal struct GlyphData
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ushort glyphIndex;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte[][] primaryData;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte[][] secondaryData;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte[] buffer;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int length;

    /// <summary>
    /// Null means nothing is cached; the struct never fills this itself, and only SetCachedValue
    /// changes it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private System.Nullable<int> cachedValue;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string label;

    public GlyphData(ushort glyphIndex, byte[][] primaryData, byte[][] secondaryData, int length, byte[] buffer)
    {
        cachedValue = null;
        this.glyphIndex = glyphIndex;
        this.primaryData = primaryData;
        this.secondaryData = secondaryData;
        this.length = length;
        this.buffer = buffer;
        label = null;
        // Every field, including label, is assigned before this setter runs, as a struct
        // constructor must do before it calls an instance member.
        Label = null;
    }

    public readonly ushort GetGlyphIndex()
    {
        return glyphIndex;
    }

    public readonly System.Nullable<int> GetCachedValue()
    {
        return cachedValue;
    }

    public void SetCachedValue(System.Nullable<int> value)
    {
        cachedValue = value;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public string Label
    {
        readonly get { return label; }
        set { label = value; }
    }

    public BoundingBox5 CreateGeometry()
    {
        // A new renderer is built on each call, so no renderer state carries over between calls or
        // between copies of this struct.
        var renderer = new GlyphRenderer(buffer, primaryData, secondaryData, length);

        try
        {
            return renderer.BuildGeometry();
        }
        finally
        {
            renderer.Release();
        }
    }

    public void Draw(DrawingContext2 context, System.Numerics.Vector2 col, System.Numerics.Vector2 center, 
        System.Numerics.Vector2 column, System.Numerics.Matrix3x2 transform)
    {
        var renderer = new GlyphRenderer(buffer, primaryData, secondaryData, length);

        try
        {
            renderer.Render(context, col, center, column, transform);
        }
        finally
        {
            renderer.Release();
        }
    }
}
