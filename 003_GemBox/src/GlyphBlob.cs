/*
 * Holds the raw inputs for one glyph: two table sets, a data buffer, an integer parameter and
 * flags, plus a mutable pending index and note. Measure and Render each build a new Tessellator
 * from the same stored inputs, so no tessellation state is kept between calls and they can be
 * called in any order. Each calls Finish in a finally block.
 */
using System.Diagnostics;
using System.Numerics;

/// <summary>
/// Because this is a struct, a copy shares the table and data arrays, but a later SetPendingIndex
/// or Note change affects only that copy.
/// </summary>
internal struct GlyphBlob
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly byte[][] primaryTables;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly byte[][] secondaryTables;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly byte[] data;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly int parameter;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly ushort flags;
    /// <summary>
    /// Stays null until SetPendingIndex is called.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int? pendingIndex;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private string note;

    public GlyphBlob(ushort flags, byte[][] primaryTables,
        byte[][] secondaryTables, int parameter, byte[] data)
    {
        this.pendingIndex = null;

        this.flags = flags;
        this.primaryTables = primaryTables;
        this.secondaryTables = secondaryTables;
        this.parameter = parameter;
        this.data = data;
        this.note = default;
    }

    public ushort GetFlags()
    {
        return flags;
    }

    public int? GetPendingIndex()
    {
        return pendingIndex;
    }

    public void SetPendingIndex(int? value)
    {
        pendingIndex = value;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public string Note
    {
        get { return note; }
        set { note = value; }
    }

    public BoundingBox Measure()
    {
        // A new tessellator per call keeps a Measure from disturbing a later Render.
        Tessellator tessellator = new Tessellator(data, primaryTables, secondaryTables, parameter);
        try
        {
            return tessellator.Build();
        }
        finally
        {
            // Runs even when Build throws, so Finish is paired with every tessellator created.
            tessellator.Finish();
        }
    }

    public void Render(IPathSink sink, Vector2 origin, Vector2 scale,
        Vector2 offset, Matrix3x2 transform)
    {
        Tessellator tessellator = new Tessellator(data, primaryTables, secondaryTables, parameter);
        try
        {
            tessellator.Run(sink, origin, scale, offset, transform);
        }
        finally
        {
            // Same pairing as Measure: Finish follows Run on success or failure.
            tessellator.Finish();
        }
    }
}
