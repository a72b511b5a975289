/*
 * Describes one run of text in a chart model. It holds a start offset and length into the legend
 * text, the kind of content, a position, and an index into the model's series or boundaries. The
 * glyph run and the embedded object are looked up from the model by that index on each call.
 * CreateRenderable picks a text direction by kind: the glyph run owner's direction, the embedded
 * object's bound resolved against the model's axes, or otherwise the legend format's direction.
 * ToString cuts the run's characters from the legend text, and the debugger display builds on it.
 */
using System.Diagnostics;
using System.Globalization;
using System.Numerics;

internal readonly struct TextRunEntry {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IChartModel model;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int start;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int length;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly EmbeddingKind kind;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Vector2 position;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int index;

    /// <summary>
    /// The single index serves the series lookup for Glyphs runs and the boundary lookup for
    /// EmbeddedObject runs, so its meaning depends on type.
    /// </summary>
    internal TextRunEntry(int offset, int length, EmbeddingKind type, Vector2 location, int index, IChartModel textData) {
        this.start = offset;
        this.length = length;
        this.kind = type;
        this.position = location;
        this.index = index;
        this.model = textData;
    }

    public int GetStart() {
        return this.start;
    }

    public int GetLength() {
        return this.length;
    }

    public EmbeddingKind GetKind() {
        return this.kind;
    }

    public Vector2 GetPosition() {
        return this.position;
    }

    internal int GetIndex() {
        return this.index;
    }

    public AxisCollection GetFace() {
        return this.model.GetAxes();
    }

    public GlyphRun3 GetGlyphRun() {
        return this.model.GetSeriesAt(this.GetIndex());
    }

    public Boundary GetEmbeddedObject() {
        return this.model.GetBoundaryAt(this.GetIndex());
    }

    internal TextDirection4 CreateRenderable() {
        switch (this.GetKind()) {
            case EmbeddingKind.Glyphs:
                return this.GetGlyphRun().Owner.GetDirection();

            case EmbeddingKind.EmbeddedObject:
                return this.GetEmbeddedObject().ResolveBound(this.GetFace());

            default:
                return this.model.GetLegend().GetFormat().GetDirection();
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string DebuggerDisplay {
        get {
            string value = this.ToString();
            switch (this.GetKind()) {
                case EmbeddingKind.Glyphs: {
                    GlyphRun3 fragmentData = this.GetGlyphRun();
                    string marker = ItemList<char>.ToText(fragmentData.GetCharacters());
                    return (value == marker
                            ? string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535395233), value)
                            : string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535394815), value, marker)
                        ) + string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535394770),
                            this.GetPosition().ToString(StringTable.GetLabel(-535394729), NumberFormatInfo.InvariantInfo),
                            fragmentData.Owner.GetDirection(), fragmentData.Owner.GetSize(),
                            fragmentData.Owner.GetFont().GetFamily().GetName());
                }

                case EmbeddingKind.EmbeddedObject:
                    return string.Format(CultureInfo.InvariantCulture, StringTable.GetLabel(-535394749), value,
                        this.GetPosition().ToString(StringTable.GetLabel(-535394729), NumberFormatInfo.InvariantInfo),
                        this.GetEmbeddedObject().ResolveBound(this.GetFace()));

                default:
                    return value;
            }
        }
    }

    public override string ToString() {
        // Substring throws ArgumentOutOfRangeException unless start and length lie within the
        // legend text, so the run must stay inside it.
        return this.model.GetLegend().GetText().Substring(this.GetStart(), this.GetLength());
    }
}
