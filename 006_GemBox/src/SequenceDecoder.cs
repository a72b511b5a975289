/*
 * Maps a stream of glyph codes to one byte each, taken from font metrics: format 0 looks the code
 * up in a dictionary, format 3 walks sorted ranges forward, and any other format throws on the
 * first Advance. GetValue returns the byte for the last code, or 0 before any.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Document;

internal struct SequenceDecoder
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int format;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PackedId[] ranges;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<int, byte> codeMap;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort current, nextStart;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PackedId currentRange;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int rangeIndex;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private byte value;

    public SequenceDecoder(FontMetricsData metrics)
    {
        format = metrics.GetLeading();
        ranges = metrics.Glyphs;
        codeMap = metrics.GlyphCodes;
        current = 0;
        rangeIndex = 0;

        // A non-empty range list needs at least two entries, because the next entry's index marks
        // the end of the current range.
        if (ranges.Length != 0)
        {
            currentRange = ranges[0];
            nextStart = ranges[1].GetIndex();
        }
        else
        {
            currentRange = default(PackedId);
            nextStart = 0;
        }

        SetValue(0);
    }

    public readonly byte GetValue() => value;

    private void SetValue(byte newValue)
    {
        value = newValue;
    }

    public void Advance(ushort code)
    {
        switch (format)
        {
            // Dictionary indexing throws KeyNotFoundException for a code with no entry.
            case 0:
                SetValue(codeMap[code]);
                current = code;
                break;

            case 3:
                // Codes must arrive in ascending order and may move forward by at most one range
                // per call. Example with range starts 0, 10 and 20: code 5 stays in the first
                // range and 12 moves to the second, but 25 right after 5 fails the single step and
                // throws.
                if (code >= currentRange.GetIndex() && code < nextStart)
                {
                    SetValue(currentRange.GetFlags());
                }
                else
                {
                    rangeIndex++;
                    currentRange = ranges[rangeIndex];
                    nextStart = ranges[rangeIndex + 1].GetIndex();

                    if (code >= currentRange.GetIndex() && code < nextStart)
                    {
                        SetValue(currentRange.GetFlags());
                    }
                    else
                    {
                        throw new NotSupportedException();
                    }
                }

                current = code;
                break;

            default:
                throw new NotSupportedException();
        }
    }
}
