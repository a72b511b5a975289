/// <summary>
/// Returns characters from a wrapped source up to the first occurrence of a search string, holding
/// back characters that may start the delimiter and giving them back if the match breaks.
/// SetEndIndex publishes the current character, with -1 marking the end, and SetStartIndex counts
/// consumed source characters. CanRelease advances one character per call. In it, matchIndex counts
/// matched delimiter characters, goes negative while a broken match is replayed, and passes the
/// search length once the delimiter is accepted.
/// </summary>
internal sealed class DelimiterMatchReader : DisposableResource
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool leaveOpen;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly char[] searchChars;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool ignoreCRLF;

    /// <summary>
    /// Not readonly because IsTerminator replaces it with a wrapper around the current source.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private DisposableResource source;

    /// <remarks>Index of the next search character to compare, or the negated number of matched characters while they are returned again.</remarks>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int matchIndex;

    /// <remarks>Number of previously matched characters that still have to be returned.</remarks>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int pendingCount;

    public DelimiterMatchReader(DisposableResource source, bool leaveOpen, string search, bool ignoreCRLF)
    {
        if (source == null)
            throw new System.ArgumentNullException(nameof(source));

        if (string.IsNullOrEmpty(search))
            throw new System.ArgumentException(ResourceStrings.GetString(-1865057574), nameof(search));

        if (source.GetEndIndex() < 0)
            throw new System.ArgumentException("Source stream has to have non-negative character at the current position.", nameof(source));

        this.source = source;
        this.leaveOpen = leaveOpen;

        this.searchChars = search.ToCharArray();
        this.ignoreCRLF = ignoreCRLF;

        // The source must already sit on a character. If that character is the first search
        // character, it counts as matched and CanRelease runs at once, so the reader starts on the
        // first character not held back.
        if (this.source.GetEndIndex() == this.searchChars[this.matchIndex])
        {
            this.SetStartIndex(this.matchIndex + 1);
            this.matchIndex = 1;

            CanRelease();
        }
        else
        {
            this.SetEndIndex(this.source.GetEndIndex());
            this.matchIndex = 0;
        }
    }

    private bool IsTerminator(int c)
    {
        switch (c)
        {
            case '\r':
            case '\n':
                return true;

            case '-':
                // Looks one character past a '-' through an hpd wrapper, which from then on is the
                // source. The delimiter counts only when that next character is also '-'.
                this.source = new hpd(this.source, this.leaveOpen);
                this.source.CanRelease();
                int c1 = this.source.GetEndIndex();
                (this.source as hpd).brdv();
                return c1 == '-';

            default:
                return false;
        }
    }

    protected override void ReleaseResources()
    {
        if (this.source != null)
        {
            if (!this.leaveOpen)
                this.source.Dispose();

            this.source = null;
        }
    }

    public override bool CanRelease()
    {
        while (this.matchIndex < this.searchChars.Length + 1)
        {
            if (this.matchIndex < 0)
            {
                if (this.pendingCount > 0)
                {
                    // With matchIndex = -m and pendingCount counting down from m, the index runs
                    // 0, 1, …, m-1, replaying the held prefix in order.
                    this.SetEndIndex(this.searchChars[-(this.pendingCount + this.matchIndex)]);
                    this.pendingCount--;
                    return true;
                }

                // After the replay, the source character that broke the match may itself begin a
                // new match.
                if (this.source.GetEndIndex() == this.searchChars[0])
                {
                    this.matchIndex = 1;
                    continue;
                }

                this.matchIndex = 0;
                this.SetEndIndex(this.source.GetEndIndex());
                return true;
            }

            if (!this.source.CanRelease())
            {
                this.SetEndIndex(-1);
                break;
            }

            // All search characters are matched and the source has moved past them. Without
            // ignoreCRLF the delimiter is accepted at once. With it, only CR, LF or a following
            // "--" accepts it, and anything else replays the match as text.
            if (this.matchIndex == this.searchChars.Length)
            {
                if (!this.ignoreCRLF || this.IsTerminator(this.source.GetEndIndex()))
                {
                    this.SetEndIndex(-1);
                    this.matchIndex++;
                    continue;
                }

                this.pendingCount = this.matchIndex;
                this.matchIndex = -this.matchIndex;
                continue;
            }

            if (this.source.GetEndIndex() == this.searchChars[this.matchIndex])
            {
                int d = this.GetStartIndex();
                this.SetStartIndex(d + 1);
                this.matchIndex++;
                continue;
            }

            // For search "ab" over "aac": the first 'a' is held, the second breaks the match and
            // the held 'a' is replayed, the second 'a' restarts the match, 'c' breaks it again,
            // and the output is "aac".
            if (this.matchIndex > 0)
            {
                this.pendingCount = this.matchIndex;
                this.matchIndex = -this.matchIndex;
                continue;
            }

            int c = this.GetStartIndex();
            this.SetStartIndex(c + 1);

            this.SetEndIndex(this.source.GetEndIndex());
            return true;
        }

        return false;
    }
}
