/*
 * Wraps another TextWriter and masks sensitive strings before anything reaches it. The overridden
 * char, char-array, object and format overloads are routed into Write(string) or
 * WriteLine(string). There, each excluded text is replaced with a pooled replacement string.
 * Encoding, format provider, flushing and closing pass straight through to the inner writer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

internal sealed class RedactingTextWriter : TextWriter
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly TextWriter innerWriter;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly List<string> excludedTexts = new List<string>();


    /// <summary>
    /// Excluded texts can be given here or added later with AddExcludedText. Each must be non-null
    /// and non-empty, because string.Replace rejects both once a write happens.
    /// </summary>
    internal RedactingTextWriter(TextWriter innerTextWriter, params string[] sensitiveData)
    {
        this.innerWriter = innerTextWriter;
        this.excludedTexts.AddRange(sensitiveData);
    }


    internal void AddExcludedText(string replacement)
    {
        this.excludedTexts.Add(replacement);
    }


    public override Encoding Encoding
    {
        get { return this.innerWriter.Encoding; }
    }

    public override IFormatProvider FormatProvider
    {
        get { return this.innerWriter.FormatProvider; }
    }

    /// <summary>
    /// Closing this writer closes the inner writer as well.
    /// </summary>
    public override void Close()
    {
        this.innerWriter.Close();
    }

    public override void Flush()
    {
        this.innerWriter.Flush();
    }

    public override void Write(char value)
    {
        Write(value.ToString());
    }

    public override void Write(char[] buffer, int index, int count)
    {
        Write(new string(buffer, index, count));
    }

    public override void Write(object value)
    {
        Write(value.ToString());
    }

    /// <summary>
    /// Formatting happens before redaction, so an excluded text that appears inside a formatted
    /// argument is still masked.
    /// </summary>
    public override void Write(string format, params object[] arg)
    {
        Write(string.Format(FormatProvider, format, arg));
    }

    public override void WriteLine(string format, params object[] arg)
    {
        WriteLine(string.Format(FormatProvider, format, arg));
    }

    public override void WriteLine(object value)
    {
        WriteLine(value.ToString());
    }

    public override void Write(string value)
    {
        // Replacements run in list order over the progressively edited string, so an earlier
        // replacement can change what a later excluded text matches.
        foreach (string replacement in this.excludedTexts)
            value = value.Replace(replacement, StringPool.GetString(-1530310088));

        this.innerWriter.Write(value);
    }

    public override void WriteLine(string value)
    {
        foreach (string replacement in this.excludedTexts)
            value = value.Replace(replacement, StringPool.GetString(-1530310088));

        this.innerWriter.WriteLine(value);
    }
}
