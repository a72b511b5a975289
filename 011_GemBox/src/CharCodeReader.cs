#pragma warning disable

/// <summary>
/// Maps incoming character codes according to the order taken from the layout options. Order 0 uses
/// the code dictionary, and order 3 walks ascending code ranges.
/// </summary>
internal struct CharCodeReader
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int order;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly VersionPair[] ranges;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.Dictionary<int, byte> codes;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ushort currentCode;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ushort rangeEnd;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private VersionPair currentRange;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int rangeIndex;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private byte currentByte;

    public CharCodeReader(LayoutOptions2 options)
    {
        order = options.GetOrder();
        ranges = options.Blocks;
        codes = options.Codes;
        currentCode = 0;
        rangeIndex = 0;

        // Ranges are read as boundaries: entry i gives a range's start and minor byte, and entry
        // i+1's major value is its exclusive end. A non-empty array therefore needs at least two
        // entries.
        if (ranges.Length != 0) {
            currentRange = ranges[0];
            rangeEnd = ranges[1].GetMajor();
        } else {
            currentRange = default;
            rangeEnd = 0;
        }

        SetCurrentByte(0);
    }

    public readonly byte GetCurrentByte()
    {
        return currentByte;
    }

    private void SetCurrentByte(byte value)
    {
        currentByte = value;
    }

    public void Advance(ushort code)
    {
        switch (order)
        {
            case 0:
            {
                // A code absent from the dictionary makes the indexer throw KeyNotFoundException.
                SetCurrentByte(codes[code]);
                currentCode = code;
                break;
            }

            case 3:
            {
                // A code inside the current range keeps the range's minor byte as the current
                // byte.
                if (code >= currentRange.GetMajor() && code < rangeEnd) {
                    SetCurrentByte(currentRange.GetMinor());
                } else {
                    // Moves forward by exactly one range and never backwards. Codes must therefore
                    // arrive in ascending order, and a code that skips a whole range throws.
                    // Running past the last boundary entry makes the array index throw.
                    rangeIndex++;
                    currentRange = ranges[rangeIndex];
                    rangeEnd = ranges[rangeIndex + 1].GetMajor();

                    if (!(code >= currentRange.GetMajor() && code < rangeEnd)) {
                        throw new System.NotSupportedException();
                    }

                    SetCurrentByte(currentRange.GetMinor());
                }

                currentCode = code;
                break;
            }

            default:
            {
                throw new System.NotSupportedException();
            }
        }
    }
}
