/*
 * Provides tolerance checks for two-dimensional differences and a glyph substitution that reads
 * coverage and glyph sets from a big-endian table. FrameDecoder.Read must be called with the
 * table's start offset, since every stored offset is relative to it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;

internal static class ToleranceExtensions
{
    /// <summary>
    /// When the larger component difference is above 0 and below 1, the tolerance is scaled by it. Comparisons
    /// are strict. A difference of (0.5, 0.2) with tolerance 4 becomes 2, and both components pass.
    /// </summary>
    [SuppressMessage("ReSharper", "CompareOfFloatsByEqualityOperator")]
    public static bool IsWithinTolerance(this Argument first, Argument second, float tolerance)
    {
        // Both components are made non-negative before the larger one decides whether the
        // tolerance shrinks.
        Vector2 vector = Vector2.Abs((Vector2)(first-second));
        float max = MathF.Max(vector.X, vector.Y);
        if (max < 1f && max > 0f)
        {
            tolerance *= max;
        }
        return vector.X < tolerance && vector.Y < tolerance;
    }
    /// <summary>
    /// Because the comparisons are strict, two equal vectors match only when the tolerance is above
    /// 0.
    /// </summary>
    public static bool IsWithinTolerance(this Vector2 first, Vector2 second, float tolerance)
    {
        Vector2 vector = Vector2.Abs(first-second);
        float max = MathF.Max(vector.X, vector.Y);
        if (max < 1f && max > 0f)
        {
            tolerance *= max;
        }
        return vector.X < tolerance && vector.Y < tolerance;
    }
}

/// <exclude />
internal sealed class FrameDecoder : Asset
{
    /// <summary>
    /// Indexed by the coverage index of a glyph, one set per coverage entry.
    /// </summary>
    private readonly FrameDecoder.GlyphSet[] glyphSets;
    private readonly Record coverage;

    private FrameDecoder(FrameDecoder.GlyphSet[] glyphSets, Record coverage, ColorMapperOptions options)
        : base(options)
    {
        this.glyphSets = glyphSets;
        this.coverage = coverage;
    }


    /// <exclude />
    public static FrameDecoder Read(BigEndianReader reader, long offset, ColorMapperOptions options)
    {
        // Reads the coverage offset, the set count and then the count set offsets, seeking to
        // table start + offset for each set. The pooled offset buffer is released in finally even
        // when reading throws.
        int n;
        ushort coverageOffset = reader.anga();
        ushort count = reader.anfz();
        var buffer = new PooledBuffer4<ushort>(count);
        try
        {
            System.Span<ushort> span = buffer.GetSpan();
            reader.angb(span);
            FrameDecoder.GlyphSet[] array = new FrameDecoder.GlyphSet[(int)count];
            for (n = 0; n < array.Length; n++)
            {
                reader.anfo(offset+span[n], System.IO.SeekOrigin.Begin);
                var glyphCount = reader.anfz();
                array[n] = new GlyphSet(reader.angb((int)glyphCount));
            }
            var coverageRecord = Record.ReadRecord(reader, offset+coverageOffset);
            return new FrameDecoder(array, coverageRecord, options);
        }
        finally
        {
            buffer.Dispose();
        }
    }

    /// <exclude />
    public override bool TrySubstitute(ElementProcessor processor, Input input, ChunkIndex chunk, MatchScope scope, int index, int count)
    {
        // Glyph 0 is never substituted. A covered glyph is replaced by the first glyph of its set,
        // and uncovered glyphs return false untouched.
        ushort num = chunk[index].ruf();
        switch (num)
        {
            case 0:
                return false;
            default:
                {
                    var num2 = this.coverage.GetIndex(num);
                    if (num2 > -1)
                    {
                        chunk.SetGlyph(index, this.glyphSets[num2].GetGlyphs()[0]);
                        return true;
                    }
                    return false;
                }
        }
    }


    /// <summary>
    /// GetGlyphs returns the stored array itself rather than a copy.
    /// </summary>
    internal readonly struct GlyphSet
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ushort[] glyphs;

        public GlyphSet(ushort[] glyphs)
        {
            this.glyphs = glyphs;
        }

        public ushort[] GetGlyphs()
        {
            return glyphs;
        }
    }
}
