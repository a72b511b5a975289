/*
 * Maps 16-bit character codes to byte values from a CmapSource, either by direct dictionary lookup
 * (format 0) or by walking an ordered array of ranges (format 3). The struct keeps a cursor over
 * the ranges, so under format 3 characters have to be passed to MapCharacter in ascending order.
 * The latest result is read back with GetCurrentValue.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal struct CharacterMapReader
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int format;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly SegmentRange[] segments;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<int, byte> byteMap;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort currentCode;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ushort segmentEnd;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private SegmentRange currentSegment;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int segmentIndex;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private byte currentValue;

    public CharacterMapReader(CmapSource source)
    {
        format = source.yml();
        segments = source.ddrz;
        byteMap = source.ddsa;
        currentCode = 0;
        segmentIndex = 0;
        // A non-empty range array needs at least two entries, because the start of the next entry
        // serves as the exclusive end of the current one.
        if (segments.Length != 0)
        {
            currentSegment = segments[0];
            segmentEnd = segments[1].apzm();
        }
        else
        {
            currentSegment = default(SegmentRange);
            segmentEnd = 0;
        }

        SetCurrentValue(0);
    }

    public readonly byte GetCurrentValue()
    {
        return currentValue;
    }
    private void SetCurrentValue(byte value)
    {
        this.currentValue = value;
    }

    public void MapCharacter(ushort character)
    {
        switch (format)
        {
            case 0:
                // The Dictionary indexer throws KeyNotFoundException for a character with no
                // entry.
                SetCurrentValue(byteMap[character]);
                currentCode = character;
                break;
            // Format 3 moves forward at most one range per call. Example with starts 0x20, 0x30,
            // 0x40: from the first range, 0x35 advances to [0x30, 0x40) and maps, while 0x45
            // advances to that same range, misses, and throws with the cursor left advanced.
            case 3:
                if (character >= currentSegment.apzm() && character < segmentEnd)
                {
                    SetCurrentValue(currentSegment.apzn());
                }
                else
                {
                    segmentIndex++;
                    currentSegment = segments[segmentIndex];
                    segmentEnd = segments[segmentIndex + 1].apzm();
                    if (character >= currentSegment.apzm() && character < segmentEnd)
                    {
                        SetCurrentValue(currentSegment.apzn());
                    }
                    else
                    {
                        throw new NotSupportedException();
                    }
                }
                currentCode = character;
                break;
            default:
                throw new NotSupportedException();
        }
    }
}
