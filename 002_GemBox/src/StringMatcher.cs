/*
 * An ObjectWriter that, instead of producing output, checks every piece written against an
 * expected string and advances a position cursor as it matches. Characters and strings must match
 * exactly, names can be skipped by length, and doubles in default format may differ in text if
 * their values are close. Any mismatch throws InvalidOperationException with up to 20 preceding
 * characters as context, breaking into an attached debugger first. Stream input is compared line
 * by line through WriteLine.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;

internal sealed class StringMatcher : ObjectWriter
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string expected;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool ignoreNames;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int position;

    public StringMatcher(PdfSourceGroup group, string expected, bool ignoreNames)
        : base(group)
    {
        this.expected = expected;
        this.ignoreNames = ignoreNames;
    }

    [DoesNotReturn]
    private void ReportMismatch<T>(T expectedValue, T actualValue)
    {
        // Context is at most the 20 characters before position; at position 5 it is the first 5.
        int start = Math.Max(0, position - 20);
        string context = expected.Substring(start, position - start);
        if (Debugger.IsAttached)
        {
            Debugger.Break();
        }
        throw new InvalidOperationException($"{ResourceStrings.ResolveString(1898175124)}{context}{ResourceStrings.ResolveString(1898175104)}{expectedValue}{ResourceStrings.ResolveString(1898175155)}{actualValue}{ResourceStrings.ResolveString(1898175196)}{position}{ResourceStrings.ResolveString(1898175180)}");
    }

    public override ObjectWriter WriteName(string name)
    {
        // The prefix string is always checked; with ignoreNames the name's own characters are
        // skipped by length without comparison.
        Write(ResourceStrings.ResolveString(1898175172));
        if (ignoreNames)
        {
            position += name.Length;
        }
        else
        {
            Write(name);
        }

        return this;
    }

    public override ObjectWriter Write(char value)
    {
        // Writing past the end of expected throws IndexOutOfRangeException from the indexer, not
        // the mismatch exception.
        char current = expected[position];
        if (current != value)
        {
            ReportMismatch(current, value);
        }

        position++;
        return this;
    }

    public override ObjectWriter Write(char value, int count)
    {
        for (int index = 0; index < count; index++)
        {
            Write(value);
        }

        return this;
    }

    public override ObjectWriter Write(string value)
    {
        if (value is null)
        {
            return this;
        }

        // The span is clipped at the end of expected, so an overlong value is compared with the
        // shorter remainder and reported; position still advances by the full value length.
        int length = Math.Min(position + value.Length, expected.Length) - position;
        System.ReadOnlySpan<char> span = expected.AsSpan(position, length);
        if (!span.SequenceEqual(value.AsSpan()))
        {
            ReportMismatch(span.ToString(), value);
        }

        position += value.Length;
        return this;
    }

    public override ObjectWriter Write(System.IO.Stream stream)
    {
        using System.IO.StreamReader streamReader = new(stream: stream, encoding: Encoding.UTF8, detectEncodingFromByteOrderMarks: false, bufferSize: 4096, leaveOpen: true);
        while (streamReader.ReadLine() is string line)
        {
            WriteLine(line);
        }

        return this;
    }

    public override ObjectWriter Write(in double value, string format)
    {
        // Output in a non-default format is compared as plain text; only default formatting gets
        // the numeric tolerance below.
        string input = FormatDouble(in value, format, out bool isDefault);
        if (!isDefault)
        {
            Write(input);
            return this;
        }

        int length = 0;
        // Measures the expected number: an optional leading minus, then digits and dots, so
        // "-12.50 " gives length 6.
        while (char.IsDigit(expected[position + length]) || expected[position + length] == '.' || (length == 0 && expected[position + length] == '-'))
        {
            length++;
        }

        System.ReadOnlySpan<char> span = expected.AsSpan(position, length);

        if (!input.AsSpan().SequenceEqual(span))
        {
            string text = span.ToString();
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double result))
            {
                ReportMismatch(text, input);
            }

            double smaller = Math.Min(Math.Abs(value), Math.Abs(result));
            // The tolerance is about 1.1% of the smaller magnitude: for 100 it is about 1.12, so
            // 101 passes and 102 fails.
            double tolerance = Math.Pow(10.0, Math.Log10(smaller) - 1.95);
            if (Math.Abs(value - result) >= tolerance)
            {
                ReportMismatch(text, input);
            }
        }

        // Position advances by the expected text's length, not by the formatted input's.
        position += span.Length;
        return this;
    }
}
