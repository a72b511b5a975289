/*
 * Character source over a Stream. The constructor reads the first character at once, and each
 * AdvanceToNextChar moves the position and reads the next character. Reading stops once the reader
 * returns a negative value at end of input.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

internal sealed class StreamTextReader : ITextSource
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool _leaveOpen;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private StreamReader _reader;

    public StreamTextReader(Stream stream, Encoding encoding, bool leaveOpen = false)
    {
        ArgumentValidator.NotNull(stream, ResourceStrings.GetString(-1865043527));

        _reader = new StreamReader(stream, encoding);
        _leaveOpen = leaveOpen;

        // An empty stream throws ArgumentException here, so a constructed reader starts on a real
        // character.
        SetCurrent(_reader.Read());
        if (GetCurrent() < 0)
            throw new ArgumentException(ResourceStrings.GetString(-1865043539), ResourceStrings.GetString(-1865043569));
    }

    protected override void DisposeReader(bool disposing)
    {
        if (_reader == null)
            return;
        // The reader is disposed only on explicit disposal when leaveOpen is false; the field is
        // cleared in every case, so later calls return early.
        if (!_leaveOpen & disposing)
            _reader.Dispose();
        _reader = null;
    }

    protected override bool AdvanceToNextChar()
    {
        if (GetCurrent() < 0)
            return false;

        var position = GetPosition();
        SetPosition(position + 1);

        SetCurrent(_reader.Read());
        return GetCurrent() >= 0;
    }
}
