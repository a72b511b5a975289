using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Globalization;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.Json.Serialization;
#region ReSharper warnings
#pragma warning disable 3021
#endregion
#pragma warning disable 1591
/// <summary>
/// Writes text lines with any line over 75 encoded bytes split across several output lines; every
/// line after the first gets a pooled prefix string.
/// </summary>
internal sealed class LineWrapWriter : km
{
    private readonly TextWriter writer;

    public LineWrapWriter(TextWriter writer)
    {
        this.writer = writer;
    }

    /// <summary>
    /// Lengths are measured in bytes of the writer's encoding, not in characters, so a line of
    /// multi-byte characters splits sooner than its character count suggests.
    /// </summary>
    private IList<string> SplitLine(string line)
    {
        if (writer.Encoding.GetByteCount(line) <= 75)
        {
            return new[] { line };
        }

        List<string> result = new List<string>();
        int progress = 0;

        int index;
        for (index = 0; index < line.Length; index++)
        {
            // When the pending piece first goes over 75 bytes, it is emitted without its last
            // character and the next piece starts at that character, so each emitted piece stays
            // within the limit and no character is lost or repeated.
            if (writer.Encoding.GetByteCount(line.Substring(progress, index - progress)) > 75)
            {
                result.Add(line.Substring(progress, index - progress - 1));
                progress = index - 1;
            }
        }

        // The remainder after the last split is always added, so the result is never empty.
        result.Add(line.Substring(progress, index - progress));

        return result;
    }

    /// <summary>
    /// The first piece is written as is; the rest carry the prefix, so a reader can join them back
    /// into the original line.
    /// </summary>
    public void WriteWrapped(string line)
    {
        IList<string> parts = SplitLine(line);
        writer.WriteLine(parts.First());
        foreach (string part in parts.Skip(1))
        {
            writer.WriteLine(StringPool.GetString(-1530272190) + part);
        }
    }
}
