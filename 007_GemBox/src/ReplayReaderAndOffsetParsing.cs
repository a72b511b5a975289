/*
 * Records each byte value read from a wrapped source so the sequence can be read again from the
 * start, then continues live from the source. Advance serves buffered bytes first and only pulls
 * from the source once the replay position reaches the newest entry, appending each new value as
 * it goes. Rewind moves back to the first buffered byte, RestartBuffer discards the history, and
 * ToReplaySource or GetBytes hand the recorded bytes onward. DateTimeOffsetParsing is a separate
 * set of helpers that turn spans into strings and defer to DateTimeOffset parsing.
 */
using GemBox.Email.Mime;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

internal sealed class ReplayReader: DisposableBase
{
    /// <summary>
    /// Index of the buffered byte now exposed as the current value; while below lastIndex, Advance
    /// replays from the buffer instead of the source.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int replayIndex;

    /// <summary>
    /// Index of the newest buffered entry, which mirrors the source's current value; -1 while the
    /// buffer is empty.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int lastIndex;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly List<byte> buffer = new List<byte>(100);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool leaveOpen;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private DisposableBase source;

    public ReplayReader(DisposableBase source, bool leaveOpen)
    {
        // A source already at a negative value has no byte to record, so it is rejected.
        if (source == null)
            throw new ArgumentNullException(StringPool.GetString(-1530331673));
        if (source.GetSecondaryCode() < 0)
            throw new ArgumentException(StringPool.GetString(-1530314963), StringPool.GetString(-1530331654));
        this.source = source;
        this.leaveOpen = leaveOpen;
        AppendCurrent();
    }

    /// <summary>
    /// Copies the source's current value, buffers it only when non-negative, and moves both indexes
    /// to the new end, leaving replay mode.
    /// </summary>
    private void AppendCurrent()
    {
        SetSecondaryCode(source.GetSecondaryCode());
        if (GetSecondaryCode() >= 0)
            buffer.Add((byte) GetSecondaryCode());
        replayIndex = lastIndex = buffer.Count - 1;
    }

    protected override void ReleaseResources()
    {
        if (source != null)
        {
            if (!leaveOpen)
                source.Dispose();
            source = null;
        }
    }

    public override bool Advance()
    {
        if (replayIndex < lastIndex)
        {
            SetSecondaryCode(buffer[++replayIndex]);
            // The position rises by one on every successful step, whether replayed or read live.
            SetPrimaryCode(GetPrimaryCode() + 1);
            return true;
        }
        if ((GetSecondaryCode() >= 0) && source.Advance())
        {
            AppendCurrent();
            SetPrimaryCode(GetPrimaryCode() + 1);
            return true;
        }
        // Reaching the end sets the current value to -1, which later blocks further source reads
        // and makes RestartBuffer a no-op.
        if (GetSecondaryCode() >= 0)
            SetSecondaryCode(-1);
        return false;
    }

    public void Rewind()
    {
        if (replayIndex > -1)
        {
            // Takes replayIndex back off the position, clamped at 0; for example position 5 with
            // replayIndex 3 becomes 2.
            SetPrimaryCode(((replayIndex + 1) > GetPrimaryCode()) ? 0 : GetPrimaryCode() - replayIndex);
            replayIndex = -1;
        }
        // With buffered bytes this exposes buffer[0] and leaves replayIndex at 0; with an empty
        // buffer it falls back to the source's value.
        SetSecondaryCode((replayIndex >= lastIndex) ? source.GetSecondaryCode() : buffer[++replayIndex]);
    }

    public void RestartBuffer()
    {
        // At the end there is no current byte to keep, so the history is left as is.
        if (GetSecondaryCode() < 0)
            return;
        buffer.Clear();
        AppendCurrent();
    }

    public DisposableBase ToReplaySource()
    {
        // With one entry or none, the buffer adds nothing beyond the source's current value, so
        // the source is returned directly.
        return (buffer.Count <= 1) ? source : new ChainedEnumerator(new ListRangeEnumerator(buffer, 0, buffer.Count - 1), source, leaveOpen);
    }

    public byte[] GetBytes()
    {
        return buffer.ToArray();
    }
}

[ExcludeFromCodeCoverage]
[DebuggerNonUserCode]
internal static class DateTimeOffsetParsing
{
    public static bool TryParseOffset(string input, IFormatProvider formatProvider, out DateTimeOffset result)
    {
        return DateTimeOffset.TryParse(input, formatProvider, DateTimeStyles.None, out result);
    }

    public static bool TryParseOffset(ReadOnlySpan<char> input, IFormatProvider formatProvider, out DateTimeOffset result)
    {
        return DateTimeOffset.TryParse(input.ToString(), formatProvider, DateTimeStyles.None, out result);
    }

    public static bool TryParseOffset(ReadOnlySpan<char> input, out DateTimeOffset result)
    {
        // A null provider makes DateTimeOffset.TryParse use the current culture.
        return DateTimeOffset.TryParse(input.ToString(), null, DateTimeStyles.None, out result);
    }

    public static bool TryParseOffset(ReadOnlySpan<char> input, IFormatProvider formatProvider, DateTimeStyles styles, out DateTimeOffset result)
    {
        return DateTimeOffset.TryParse(input.ToString(), formatProvider, styles, out result);
    }

    public static bool TryParseOffsetExact(ReadOnlySpan<char> input, string format, IFormatProvider formatProvider, DateTimeStyles styles, out DateTimeOffset result)
    {
        return DateTimeOffset.TryParseExact(input.ToString(), format, formatProvider, styles, out result);
    }

    public static bool TryParseOffsetExact(ReadOnlySpan<char> input, ReadOnlySpan<char> format, IFormatProvider formatProvider, DateTimeStyles styles, out DateTimeOffset result)
    {
        return DateTimeOffset.TryParseExact(input.ToString(), format.ToString(), formatProvider, styles, out result);
    }
}
