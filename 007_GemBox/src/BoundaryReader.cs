/*
 * Exposes an inner character reader as a stream that ends where a line feed followed by the
 * matchChars marker appears, using the DisposableBase code accessors for the current character and
 * position. The constructor skips a marker line at the very start, and Advance tests for the
 * marker before each step. Characters read while testing a partial match wait in busyChars, and
 * ReadNext hands them out before the inner reader moves again. On a full match the rest of that
 * line is skipped and the current code becomes -1.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class BoundaryReader : DisposableBase
{
    private bool leaveOpen;
    private DisposableBase reader;
    private readonly char[] matchChars;
    private readonly Queue<int> busyChars;
    /// <summary>
    /// Set at the end of the constructor. From then on IsValueEnded needs a leading line feed
    /// before the marker, so only the opening marker may appear without one.
    /// </summary>
    private readonly bool started;

    public BoundaryReader(DisposableBase reader, bool leaveOpen)
    {
        matchChars = StringPool.GetString(-1530315003).ToCharArray();
        busyChars = new Queue<int>(20);
        Guard.ThrowIfNull(reader, StringPool.GetString(-1530314983));
        // A negative current code means the inner reader is already at its end.
        if (reader.GetSecondaryCode() < 0)
            throw new ArgumentException(StringPool.GetString(-1530314963), StringPool.GetString(-1530314942));
        this.reader = reader;
        this.leaveOpen = leaveOpen;
        if (IsValueEnded())
        {
            ClearBusyChars();
            // If nothing follows the skipped opening line, there is no value to read.
            if (!this.reader.Advance())
                throw new EndOfStreamException();
        }
        SetSecondaryCode(busyChars.Count > 0 ? busyChars.Dequeue() : this.reader.GetSecondaryCode());
        started = true;
    }

    private bool ReadNext()
    {
        int position = GetPrimaryCode();
        SetPrimaryCode(position + 1);
        if (busyChars.Count > 0)
        {
            SetSecondaryCode(busyChars.Dequeue());
            return true;
        }
        reader.Advance();
        SetSecondaryCode(reader.GetSecondaryCode());
        return GetSecondaryCode() >= 0;
    }

    private bool SkipIf(int ch)
    {
        return reader.GetSecondaryCode() == ch && reader.Advance();
    }

    private bool MatchAndBuffer(int ch)
    {
        bool matches = reader.GetSecondaryCode() == ch;
        busyChars.Enqueue(reader.GetSecondaryCode());
        return matches && reader.Advance();
    }

    private bool IsValueEnded()
    {
        if (SkipIf('\n'))
        {
            if (SkipIf('\r'))
                busyChars.Enqueue('\r');
            if (!MatchAndBuffer('\n'))
                return false;
        }
        else if (started)
        {
            return false;
        }

        int start = busyChars.Count;
        do
        {
            // The index is the number of marker characters buffered in this pass. Every tested
            // character is queued, whether it matches or not.
            if (!MatchAndBuffer(matchChars[busyChars.Count - start]))
                return false;
        }
        while (busyChars.Count - start < matchChars.Length);

        return busyChars.Count - start == matchChars.Length;
    }

    private void ClearBusyChars()
    {
        while (reader.GetSecondaryCode() != '\n' && reader.Advance())
        {
        }
        SetSecondaryCode(reader.GetSecondaryCode());
        busyChars.Clear();
        SetPrimaryCode(0);
    }

    protected override void ReleaseResources()
    {
        if (reader != null)
        {
            // The reference is cleared whether or not it was disposed, so a second release does
            // nothing.
            if (!leaveOpen) reader.Dispose(); reader = null;
        }
    }

    public override bool Advance()
    {
        if (GetSecondaryCode() < 0)
            return false;

        if (IsValueEnded())
        {
            ClearBusyChars();
            SetSecondaryCode(-1);
            return false;
        }

        return ReadNext();
    }
}
