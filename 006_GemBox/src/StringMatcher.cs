/*
 * A ContentWriter that checks output against an expected string instead of storing it. Each write
 * compares its text with the expected string at the current position and then moves the position
 * past it, so the writes must reproduce the expected string in order. The first mismatch throws,
 * and doubles that format only approximately are compared numerically.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Text;

internal sealed class StringMatcher : ContentWriter
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string expected;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool skipRaw;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int position;

    public StringMatcher(IStringResolver resolver, string expected, bool skipRaw) : base(resolver)
    {
        this.expected = expected;
        this.skipRaw = skipRaw;
    }

    [DoesNotReturn]
    private void Fail<T>(T expectedValue, T actualValue)
    {
        // Shows at most 20 characters before the mismatch, clamped at index 0 near the start.
        int start = Math.Max(0, position - 20);
        int length = position - start;
        string context = expected.Substring(start, length);
        if (Debugger.IsAttached)
            Debugger.Break();
        throw new InvalidOperationException(
            $"{ResourceStrings.GetString(-1865025924)}{context}{ResourceStrings.GetString(-1865025944)}{expectedValue}{ResourceStrings.GetString(-1865025979)}{actualValue}{ResourceStrings.GetString(-1865025868)}{position}{ResourceStrings.GetString(-1865222735)}");
    }

    public override ContentWriter WriteRaw(string value)
    {
        // A fixed marker is always matched first. With skipRaw set, the value itself is passed
        // over unchecked by advancing the position by its length.
        Write(ResourceStrings.GetString(-1865025884));
        if (skipRaw)
            position += value.Length;
        else
            Write(value);

        return this;
    }

    public override ContentWriter Write(char value)
    {
        // A write past the end of expected throws IndexOutOfRangeException from the indexer
        // instead of going through Fail.
        char current = expected[position];
        if (current != value)
            Fail(current, value);

        position++;
        return this;
    }

    public override ContentWriter Write(char value, int count)
    {
        for (int i = 0; i < count; i++)
            Write(value);

        return this;
    }

    public override ContentWriter Write(string value)
    {
        if (value == null)
            return this;

        // The compared slice is clipped at the end of expected, yet the position still advances by
        // the full value length.
        int length = Math.Min(position + value.Length, expected.Length) - position;
        ReadOnlySpan<char> current = expected.AsSpan(position, length);
        if (!StringExtensions.Matches(current, value))
            Fail(current.ToString(), value);

        position += value.Length;
        return this;
    }

    public override ContentWriter Write(Stream stream)
    {
        // leaveOpen is true, so the caller's stream stays open. ReadLine drops the line breaks,
        // and each line is re-emitted through WriteLine.
        using (var reader = new StreamReader(stream, Encoding.UTF8, false, 4096, true))
        {
            string line;
            while ((line = reader.ReadLine()) != null)
                WriteLine(line);

            return this;
        }
    }

    public override ContentWriter Write(in double value, string format)
    {
        string formatted = ContentWriter.FormatDouble(in value, format, out bool isApproximate);
        if (!isApproximate)
        {
            Write(formatted);
            return this;
        }

        // Measures the number in expected as digits and dots, with '-' allowed only as the first
        // character; an exponent letter ends the run.
        int length = 0;
        while (position + length < expected.Length)
        {
            char current = expected[position + length];
            if (!char.IsDigit(current) && current != '.' && (length != 0 || current != '-'))
                break;

            length++;
        }

        ReadOnlySpan<char> actual = expected.AsSpan(position, length);
        if (!formatted.AsSpan().SequenceEqual(actual))
        {
            string actualText = actual.ToString();
            if (!double.TryParse(actualText, NumberStyles.Float, CultureInfo.InvariantCulture, out double parsed))
                Fail(actualText, formatted);

            double smaller = Math.Min(Math.Abs(value), Math.Abs(parsed));
            // The tolerance is about 1.1% of the smaller magnitude: for 100 against 101.5 it is
            // 1.12, so the difference of 1.5 fails. A zero operand makes the tolerance 0, so any
            // difference fails.
            double tolerance = Math.Pow(10d, Math.Log10(smaller) - 1.95);
            if (Math.Abs(value - parsed) >= tolerance)
                Fail(actualText, formatted);
        }

        // The position moves by the length of the matched text in expected, which can differ from
        // the length of formatted.
        position += actual.Length;
        return this;
    }
}
