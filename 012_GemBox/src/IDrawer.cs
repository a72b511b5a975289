/*
 * Wraps a size as a render source that records into a WPF drawing, and reads and rewrites the
 * glyph data table of a TrueType font. CachedDrawing hands out a RenderPass; when that pass
 * completes, its recorded group becomes the owner's Drawing. GlyphTable keeps one parsed header
 * per glyph plus an offset array, either halved ushort values or byte uint values. It rebuilds the
 * table either by writing each parsed header followed by the glyph's remaining bytes, or by
 * copying whole glyph records from a stream into a new offset layout.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Windows.Media;

/// <summary>
/// Render source with no stream or source node: the three members that would return them throw
/// NotSupportedException, so callers may only ask for the two size values and the fixed resolution
/// of 72.
/// </summary>
internal sealed class CachedDrawing : IRenderSource
{
    internal readonly DoubleSize Source;
    private readonly RenderOptions2 _target;

    public CachedDrawing(DoubleSize source, RenderOptions2 target)
    {
        Source = source;
        _target = target;
    }

    /// <summary>
    /// Stays null until a pass made by CreatePass has its Complete called.
    /// </summary>
    public System.Windows.Media.Drawing Drawing { get; private set; }

    public DrawingContext2 CreatePass()
    {
        return new RenderPass(this);
    }

    object IRenderSource.__ne00f48efdc7556e1e0dcd4ad() => throw new NotSupportedException();

    SourceNode IRenderSource.__nc65f2b572e620d6a545fc449() => throw new NotSupportedException();

    Stream IRenderSource.__na4708dfc2fb69ac1d90848b4() => throw new NotSupportedException();

    double IRenderSource.__nea3c22fc87f2f393470b7108() => Source.akxy();

    double IRenderSource.__n0eeaa02d111b4e8164b8bcec() => Source.akya();

    double IRenderSource.__n45b6049c2a4047a58226821e() => 72d;

    private sealed class RenderPass : DrawingRecorder
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly CachedDrawing _owner;

        /// <summary>
        /// The pass sets its bounds to the whole source size, then fills them with a transparent
        /// rectangle so the recorded content covers the full area even where nothing visible is
        /// drawn later.
        /// </summary>
        public RenderPass(CachedDrawing owner) : base(owner._target, false)
        {
            _owner = owner;

            var rect = new Bounds(owner.Source);
            Draw(rect);

            var background = Brushes.Transparent;
            CurrentContext.DrawRectangle(background, null, (System.Windows.Rect)rect);
        }

        /// <summary>
        /// The base must finish first so that CurrentGroup holds the finished recording before it
        /// is given to the owner.
        /// </summary>
        public override void Complete()
        {
            base.Complete();

            _owner.Drawing = CurrentGroup;
        }
    }
}

/// <summary>
/// Model of the glyph table that is rewritten from a parsed offset table; subset creation defers to
/// qzq and applying a subset does nothing here.
/// </summary>
internal sealed class GlyphTable : FontTable
{
    private FontNameRecord _items;
    internal GlyphBounds[] Glyphs;
    internal List<ushort> ComponentIndices;
    private OffsetTable _offsets;

    internal static FontTable Create() => new GlyphTable();

    [SpecialName]
    public override uint GetTableTag() => 0x676C7966u; // 'glyf'

    [SpecialName]
    protected override bool SupportsLongOffsets() => true;

    [SpecialName]
    public override IEnumerable<uint> EnumerateTags()
    {
        // The glyph table is read and written together with this one other table tag.
        yield return 0x6C6F6361u; // 'loca'
    }

    /// <summary>
    /// Built on first call and reused afterwards.
    /// </summary>
    public FontNameRecord GetItems() => _items ?? (_items = new GlyphItems(this));

    /// <summary>
    /// Rebuilds the table from the parsed headers and the stored offsets, which need one more entry
    /// than there are glyphs; the last entry sets the output size. Each glyph's 10-byte header
    /// comes from Glyphs, so copying starts 10 bytes past the glyph's start. Example with short
    /// offsets [0, 10, 30]: the byte offsets are 0, 20 and 60, last starts at 10; glyph 0 copies 10
    /// bytes, then last is 30 and glyph 1 copies 30 bytes.
    /// </summary>
    internal override uint WriteGlyphs(ValueAccessor writer, out uint? _)
    {
        using (var stream = _offsets.yup())
        {
            var start = stream.Position;
            switch (_offsets.Offsets)
            {
                case ushort[] shortSizes:
                    writer.SetSize((uint)shortSizes[Glyphs.Length] << 1);
                    var last = (uint)shortSizes[0] << 1;
                    last += 10u;
                    for (var i = 0; i < Glyphs.Length; ++i)
                    {
                        var end = (uint)shortSizes[i + 1] << 1;
                        var length = (int)(end - last);
                        // An empty glyph has its end equal to its start, which gives a length of
                        // -10; it is skipped with no header, and last already equals that glyph's
                        // end plus 10.
                        if (length < 0)
                            continue;

                        Glyphs[i].Write(writer);
                        stream.Position = start + last;
                        writer.ReadFrom(stream, length);
                        last = end + 10u;
                    }
                    break;

                case uint[] longSizes:
                    writer.SetSize(longSizes[Glyphs.Length]);
                    last = longSizes[0];
                    last += 10u;
                    for (var i = 0; i < Glyphs.Length; ++i)
                    {
                        var end = longSizes[i + 1];
                        var length = (int)(end - last);
                        if (length < 0)
                            continue;

                        Glyphs[i].Write(writer);
                        stream.Position = start + last;
                        writer.ReadFrom(stream, length);
                        last = end + 10u;
                    }
                    break;
            }
        }

        _ = null;
        return writer.GetSize();
    }

    /// <summary>
    /// Copies whole glyph records, headers included, from stream into the layout given by
    /// targetSizes. Each length comes from the target offsets, but the read position comes from the
    /// source offsets in _offsets, so the two layouts may differ. For example, target short offsets
    /// [0, 4] and source long offsets [100, 108] read 8 bytes starting at start + 100.
    /// </summary>
    internal uint WriteGlyphs(Array targetSizes, Stream stream, ValueAccessor writer, out uint? _)
    {
        var start = stream.Position;
        switch (targetSizes)
        {
            case ushort[] targetShortSizes:
                var targetShortLength = targetShortSizes.Length - 1;
                writer.SetSize((uint)targetShortSizes[targetShortLength] << 1);
                var targetLast = (uint)targetShortSizes[0] << 1;

                switch (_offsets.Offsets)
                {
                    case ushort[] sourceShortSizes:
                        for (var i = 0; i < targetShortLength; ++i)
                        {
                            var targetEnd = (uint)targetShortSizes[i + 1] << 1;
                            var targetLength = (int)(targetEnd - targetLast);
                            // A zero-length target entry copies nothing, and targetLast stays at
                            // that glyph's end.
                            if (targetLength <= 0)
                                continue;

                            stream.Position = start + (sourceShortSizes[i] << 1);
                            writer.ReadFrom(stream, targetLength);
                            targetLast = targetEnd;
                        }
                        break;

                    case uint[] sourceLongSizes:
                        for (var i = 0; i < targetShortLength; ++i)
                        {
                            var targetEnd = (uint)targetShortSizes[i + 1] << 1;
                            var targetLength = (int)(targetEnd - targetLast);
                            if (targetLength <= 0)
                                continue;

                            stream.Position = start + sourceLongSizes[i];
                            writer.ReadFrom(stream, targetLength);
                            targetLast = targetEnd;
                        }
                        break;
                }

                break;

            case uint[] targetLongSizes:
                var targetLongLength = targetLongSizes.Length - 1;
                writer.SetSize(targetLongSizes[targetLongLength]);
                targetLast = targetLongSizes[0];

                // Only one of these casts succeeds, and the loop picks the source offset from
                // whichever array is set, doubling short values.
                var longSourceSizes = _offsets.Offsets as uint[];
                var shortSourceSizes = _offsets.Offsets as ushort[];
                for (var i = 0; i < targetLongLength; ++i)
                {
                    var targetEnd = targetLongSizes[i + 1];
                    var targetLength = (int)(targetEnd - targetLast);
                    if (targetLength <= 0)
                        continue;

                    stream.Position = start + (longSourceSizes != null ? longSourceSizes[i] : (uint)shortSourceSizes[i] << 1);
                    writer.ReadFrom(stream, targetLength);
                    targetLast = targetEnd;
                }
                break;
        }

        _ = null;
        return writer.GetSize();
    }

    internal override FontTable CreateSubset(ICollection<ushort> _)
    {
        return qzq();
    }

    internal override void ApplySubset(FontTable _, ICollection<ushort> __) { }

    /// <summary>
    /// Fills in the bounding box whenever the index is in range, but returns true only for a simple
    /// glyph with at least one contour, so composite glyphs (negative count) report false. An index
    /// out of range sets all four outputs to zero.
    /// </summary>
    internal bool TryGetBounds(int index, out int x, out int y, out int xMax, out int yMax)
    {
        if (index >= 0 && index < Glyphs.Length)
        {
            var glyph = Glyphs[index];
            x = glyph.XMin;
            y = glyph.YMin;
            xMax = glyph.XMax;
            yMax = glyph.YMax;

            return glyph.NumberOfContours > 0;
        }

        x = y = xMax = yMax = 0;
        return false;
    }

    /// <summary>
    /// The five values form the 10-byte glyph header. ComponentStart and ComponentEnd mark a
    /// half-open range in the shared component list, and are set only for composite glyphs.
    /// </summary>
    internal struct GlyphBounds
    {
        internal readonly short NumberOfContours;
        internal readonly short XMin;
        internal readonly short YMin;
        internal readonly short XMax;
        internal readonly short YMax;
        internal int ComponentStart;
        internal int ComponentEnd;

        private GlyphBounds(short n, short x, short y, short xMax, short yMax)
        {
            NumberOfContours = n;
            XMin = x;
            YMin = y;
            XMax = xMax;
            YMax = yMax;

            ComponentStart = 0;
            ComponentEnd = 0;
        }

        /// <summary>
        /// A glyph whose box is a single point counts as having no contours, whatever its header
        /// says.
        /// </summary>
        internal int GetEffectiveContourCount()
        {
            return XMax != XMin || YMax != YMin
                ? NumberOfContours
                : 0;
        }

        /// <summary>
        /// Reads the header and, for a composite glyph, adds each component's glyph index to endPt,
        /// recording where this glyph's entries start and end in that list. The arguments and
        /// transform after each component are skipped rather than parsed.
        /// </summary>
        internal static GlyphBounds Read(BinaryCursor reader, List<ushort> endPt)
        {
            var glyph = new GlyphBounds(reader.ReadInt16(),
                reader.ReadInt16(),
                reader.ReadInt16(),
                reader.ReadInt16(),
                reader.ReadInt16());

            if (glyph.NumberOfContours < 0)
            {
                glyph.ComponentStart = endPt.Count;

                while (true)
                {
                    var flag = (ComponentFlags)reader.ReadUInt16();
                    endPt.Add(reader.ReadUInt16());
                    // The loop ends at the first component without the continue flag; the reader
                    // is not moved past that last component's arguments.
                    if ((flag & ComponentFlags.MORE_COMPONENTS) == 0)
                        break;

                    // Two byte arguments take 2 bytes and two 16-bit arguments take 4. A transform
                    // adds 2, 4 or 8 bytes, so flags 0x0021 skip 4 bytes in total, and 0x00A1 skip
                    // 12.
                    int argWordOff = (flag & ComponentFlags.ARG_1_AND_2_ARE_WORDS) == 0 ? 2 : 4;
                    int transformOff;
                    if ((flag & ComponentFlags.WE_HAVE_A_SCALE) != 0)
                        transformOff = 2;
                    else if ((flag & ComponentFlags.WE_HAVE_AN_X_AND_Y_SCALE) != 0)
                        transformOff = 4;
                    else if ((flag & ComponentFlags.WE_HAVE_A_TWO_BY_TWO) != 0)
                        transformOff = 8;
                    else
                        transformOff = 0;

                    reader.SetOffset(reader.GetOffset() + (uint)(argWordOff + transformOff));
                }

                glyph.ComponentEnd = endPt.Count;
            }
            return glyph;
        }

        /// <summary>
        /// Writes the same five values in the same order Read takes them, which is the 10-byte
        /// header that the WriteGlyphs override adds before each copied body.
        /// </summary>
        internal void Write(ValueAccessor writer)
        {
            writer.Write(NumberOfContours);
            writer.Write(XMin);
            writer.Write(YMin);
            writer.Write(XMax);
            writer.Write(YMax);
        }

        /// <summary>
        /// Formats the five header values through a resource format string.
        /// </summary>
        public override string ToString() => string.Format(null, StringResources.GetString(1104278010), NumberOfContours, XMin, YMin, XMax, YMax);
    }

    private abstract class GlyphCollectionBase : FontNameRecord
    {
        protected readonly GlyphTable Owner;

        [SpecialName]
        public abstract int GetGlyphContours(int index);

        protected GlyphCollectionBase(GlyphTable glyphTable)
        {
            Owner = glyphTable;
        }
    }

    /// <summary>
    /// Offsets holds either a ushort[] or a uint[]; both WriteGlyphs overloads switch on that
    /// runtime type.
    /// </summary>
    private sealed class OffsetTable : ErrorFactory
    {
        internal readonly Array Offsets;

        public OffsetTable(PaletteMap context, Array sizes) : base(context, 0x676C7966u, 0u)
        {
            Offsets = sizes;
        }
    }

    private sealed class GlyphItems : GlyphCollectionBase
    {
        public GlyphItems(GlyphTable glyphTable) : base(glyphTable) { }

        [SpecialName]
        public override int GetGlyphContours(int index) => Owner.Glyphs[index].GetEffectiveContourCount();
    }

    //components<https://docs.microsoft.com/en-us/typography/opentype/spec/glyf>
    private enum ComponentFlags : ushort
    {
        //bit 0    If this is set, the arguments are 16-bit (int16 or uint16); otherwise, they are bytes (int8 or uint8).
        ARG_1_AND_2_ARE_WORDS = 0x0001,

        //bit 1    If this is set, the arguments are signed xy values; otherwise, they are unsigned point numbers.
        ARGS_ARE_XY_VALUES = 0x0002,

        //bit 2    For the xy values if the preceding is true.
        ROUND_XY_TO_GRID = 0x0004,

        //bit 3    This indicates that there is a simple scale for the component. Otherwise, scale = 1.0.
        WE_HAVE_A_SCALE = 0x0008,

        //bit 5    Indicates at least one more glyph after this one.
        MORE_COMPONENTS = 0x0020,

        //bit 6    The x direction will use a different scale than the y direction.
        WE_HAVE_AN_X_AND_Y_SCALE = 0x0040,

        //bit 7    There is a 2 by 2 transformation that will be used to scale the component.
        WE_HAVE_A_TWO_BY_TWO = 0x0080,

        //bit 8    Following the last component are instructions for the composite character.
        WE_HAVE_INSTRUCTIONS = 0x0100,

        //bit 9    If set, this forces the aw and lsb (and rsb) for the composite to be equal to those from this original glyph.
        USE_MY_METRICS = 0x0200,

        //bit 10 If set, the components of this composite glyph overlap.
        OVERLAP_COMPOUND = 0x0400,

        //bit 11 If set, the component offset is scaled by the offset from the composite glyph.
        SCALED_COMPONENT_OFFSET = 0x0800,

        //bit 12 If set, the component offset is not scaled.
        UNSCALED_COMPONENT_OFFSET = 0x1000,

        /// <summary>
        /// Bits that no member above defines; Read does not test them.
        /// </summary>
        Reserved = 0xE010,
    }
}

internal abstract class DrawingContext2 : IDisposable
{
    private ApzParentHolder _unused;
}
