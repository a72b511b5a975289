/*
 * Enumerates a span of characters as a sequence of FontMetrics2 values: each MoveNext decodes one
 * value from the front of the unread span, stores it as current and drops the characters it
 * consumed.
 */
using System;
using System.Diagnostics;

internal ref struct CharSpanEnumerator
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ReadOnlySpan<char> remaining;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private FontMetrics2 current;

    public CharSpanEnumerator(ReadOnlySpan<char> text)
    {
        remaining = text;
        current = FontMetrics2.GetDefault();
    }

    public FontMetrics2 GetCurrent()
    {
        return current;
    }

    private void SetCurrent(FontMetrics2 value)
    {
        current = value;
    }

    /// <summary>
    /// Returns a copy of the struct, so foreach advances that copy and leaves this instance where
    /// it was.
    /// </summary>
    public CharSpanEnumerator GetEnumerator()
    {
        return this;
    }

    public bool MoveNext()
    {
        int consumed;
        SetCurrent(FontMetrics2.Decode(remaining, 0, out consumed));
        remaining = remaining.Slice(consumed);
        return consumed > 0;
    }
}
