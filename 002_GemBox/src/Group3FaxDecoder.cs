/// <summary>
/// Reads two-dimensional mode codes from a fax bit stream one bit at a time. ReadNextCode starts
/// from the empty code, reads one bit, and after each bit looks up the value in the table whose
/// entries carry the current adzc() length. Each new bit is shifted in at the low end. The first
/// hit becomes CurrentCode. Passing twelve calls DecoderErrors.afqi, and the method returns true
/// when __n21f140252414337c7f82dc00() ends the loop first.
/// </summary>
internal class Group3FaxDecoder : ReaderBase
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private CompactHeader currentCode;

    /// <summary>
    /// Upper bound that adzc() is checked against on every pass of ReadNextCode.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int maxCodeLength = 12;

    /// <summary>
    /// Code that stays in CurrentCode when a read ends without any table match.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly CompactHeader emptyCode = new CompactHeader(EdgeRoutingPattern.None, 0, 0);

    /// <summary>
    /// Lookup tables keyed by the value of the bits read so far, one table per length. The second
    /// number in each entry equals the switch case that uses that table.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly System.Collections.Generic.Dictionary<uint, CompactHeader> codes1 = new System.Collections.Generic.Dictionary<uint, CompactHeader>
    {
        { 1u, new CompactHeader(EdgeRoutingPattern.Vertical0, 1, 0) }
    };

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly System.Collections.Generic.Dictionary<uint, CompactHeader> codes3 = new System.Collections.Generic.Dictionary<uint, CompactHeader>
    {
        { 1u, new CompactHeader(EdgeRoutingPattern.Horizontal, 3, 0) },
        { 2u, new CompactHeader(EdgeRoutingPattern.VerticalL1, 3, 0) },
        { 3u, new CompactHeader(EdgeRoutingPattern.VerticalR1, 3, 0) }
    };

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly System.Collections.Generic.Dictionary<uint, CompactHeader> codes4 = new System.Collections.Generic.Dictionary<uint, CompactHeader>
    {
        { 1u, new CompactHeader(EdgeRoutingPattern.Pass, 4, 0) }
    };

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly System.Collections.Generic.Dictionary<uint, CompactHeader> codes6 = new System.Collections.Generic.Dictionary<uint, CompactHeader>
    {
        { 3u, new CompactHeader(EdgeRoutingPattern.VerticalR2, 6, 0) },
        { 2u, new CompactHeader(EdgeRoutingPattern.VerticalL2, 6, 0) }
    };

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly System.Collections.Generic.Dictionary<uint, CompactHeader> codes7 = new System.Collections.Generic.Dictionary<uint, CompactHeader>
    {
        { 3u, new CompactHeader(EdgeRoutingPattern.VerticalR3, 7, 0) },
        { 2u, new CompactHeader(EdgeRoutingPattern.VerticalL3, 7, 0) },
        { 1u, new CompactHeader(EdgeRoutingPattern.Extensions2D, 7, 0) },
        { 0u, new CompactHeader(EdgeRoutingPattern.Extensions1D, 7, 0) }
    };

    public override bool HasMoreRuns()
    {
        // Once adzh() reaches adzg() - 1, more runs remain only if adze() is between 1 and 6.
        // Before that point the answer is always true.
        if (adzh() >= (ulong)(adzg() - 1L))
        {
            return adze() >= 1 && adze() <= 6;
        }
        return true;
    }

    public CompactHeader CurrentCode()
    {
        return currentCode;
    }

    internal void SetCurrentCode(CompactHeader code)
    {
        currentCode = code;
    }

    public bool ReadNextCode()
    {
        // Clearing first means a read that finds no match leaves CurrentCode as the empty code
        // rather than the previous one.
        SetCurrentCode(emptyCode);
        adzp(true);
        uint num = adzr(1);
        do
        {
            if (adzc() > maxCodeLength)
            {
                DecoderErrors.afqi(ResourceStrings.ResolveString(1898403507));
            }
            // Lengths 2, 5 and anything above 7 have no table, so at those lengths the loop just
            // reads another bit.
            switch (adzc())
            {
                case 1:
                    // Returning false means a code was found; true is returned only when
                    // __n21f140252414337c7f82dc00() stops the loop.
                    if (codes1.ContainsKey(num))
                    {
                        SetCurrentCode(codes1[num]);
                        return false;
                    }
                    break;
                case 3:
                    if (codes3.ContainsKey(num))
                    {
                        SetCurrentCode(codes3[num]);
                        return false;
                    }
                    break;
                case 4:
                    if (codes4.ContainsKey(num))
                    {
                        SetCurrentCode(codes4[num]);
                        return false;
                    }
                    break;
                case 6:
                    if (codes6.ContainsKey(num))
                    {
                        SetCurrentCode(codes6[num]);
                        return false;
                    }
                    break;
                case 7:
                    if (codes7.ContainsKey(num))
                    {
                        SetCurrentCode(codes7[num]);
                        return false;
                    }
                    break;
            }
            // Adds the new bit as the low bit. Example: bits 0, 1, 1 give the values 0, 1 and then
            // 3, which the length-3 table maps to VerticalR1.
            uint num2 = adzr(1);
            num = (num << 1) | num2;
        }
        while (!__n21f140252414337c7f82dc00());
        if (__n21f140252414337c7f82dc00())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Nothing to reset here: ReadNextCode clears CurrentCode itself on every call.
    /// </summary>
    protected override void ResetState()
    {
    }

    public void ToggleColor()
    {
        adzl(!adzk());
    }

    public Group3FaxDecoder(System.IO.Stream stream, FaxParameters parameters, int columns, MemoryPoolBase pool)
        : base(stream, parameters, columns, pool, false)
    {
    }
}
