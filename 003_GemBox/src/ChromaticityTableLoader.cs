/*
 * Builds an identifier table from a text resource embedded in the assembly. LoadTable reads the
 * resource line by line, skips empty lines, whitespace-only lines and lines starting with '#', and
 * gives each remaining line to ParseLine. ParseLine splits the line into exactly eight fields,
 * converts the numbers and flag letters, checks the name, and adds one entry to the builder. Flag
 * letters R, A and V become 0x00, 0x40 and 0x20; a bad field throws and stops the whole load, and
 * the table is built only after every line has parsed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
internal sealed class ChromaticityTableLoader {
    public ChromaticityTableLoader() {
    }
    /// <summary>
    /// Shared empty result for blank or "-" flag fields; every such entry receives this same array
    /// instance.
    /// </summary>
    private readonly static byte[] EmptyFlags = new byte[0];
    private readonly static string[] KnownNamesArray = new string[] {
        StringTable.GetLabel(-535694475),
        StringTable.GetLabel(-535694495),
        StringTable.GetLabel(-535694691),
        StringTable.GetLabel(-535694709),
        StringTable.GetLabel(-535694663),
        StringTable.GetLabel(-535694680),
        StringTable.GetLabel(-535702890),
        StringTable.GetLabel(-535702888)
    };
    /// <summary>
    /// Lookup list for ValidateName, filled once from the array above.
    /// </summary>
    private static System.Collections.Generic.List<string> knownNames = new System.Collections.Generic.List<string>(((System.Collections.Generic.IEnumerable<string>)(KnownNamesArray)));
    public static IdentifierTable LoadTable() {
        // If the resource is missing, GetManifestResourceStream returns null and the StreamReader
        // constructor throws ArgumentNullException.
        using (System.IO.StreamReader reader = new System.IO.StreamReader(typeof(ChromaticityTableLoader).Assembly.GetManifestResourceStream(StringTable.GetLabel(-535694681)))) {
            IdentifierIndexBuilder builder = new IdentifierIndexBuilder(400);
            try {
                while (true) {
                    string line = reader.ReadLine();
                    if (line == null) break;
                    // The length test must come before line[0]; only '#' in the first column marks
                    // a comment, so "  # text" is parsed as data.
                    if (line.Length >= 1 && line[0] != '#' && line.Trim().Length >= 1) {
                        ParseLine(builder, line);
                    }
                }
            } catch (System.IO.IOException) {
                // Rethrows unchanged, so I/O errors reach the caller with their original stack.
                throw;
            }
            return builder.Build();
        }
    }
    private static void ParseLine(IdentifierIndexBuilder builder, string line) {
        // Builds a new separator regex for every line.
        System.Text.RegularExpressions.Regex separator = new System.Text.RegularExpressions.Regex(StringTable.GetLabel(-535694654));
        string[] fields = separator.Split(line);
        // Any other field count throws, naming the offending line in the message.
        if (fields.Length != 8) {
            throw new System.Exception(StringTable.GetLabel(-535694597) + line + StringTable.GetLabel(-535694621));
        }
        // Parses with the invariant culture; non-numeric text throws FormatException.
        int id = ParseInt(fields[0]);
        string name = fields[1];
        int minimum = ParseInt(fields[2]);
        int maximum = ParseInt(fields[3]);
        byte flag = ParseOptionalFlag(fields[4]);
        byte[] flags = ParseFlags(fields[5]);
        // Any non-empty eighth field counts as marked.
        bool marked = fields[7].Length > 0;
        ValidateName(name);
        builder.AddEntry(id, name, minimum, maximum, flag, flags, marked);
    }
    /// <summary>
    /// An empty field gives 0, the same value as 'R'.
    /// </summary>
    private static byte ParseOptionalFlag(string text) { if (text.Length == 0) return 0; return ParseFlag(text); }
    private static byte[] ParseFlags(string text) {
        if (text.Length < 1) return EmptyFlags;
        if (IsPlaceholder(text)) return EmptyFlags;
        string[] parts = new System.Text.RegularExpressions.Regex(StringTable.GetLabel(-535694844)).Split(text);
        int count = parts.Length;
        // When the final split part equals a fixed table label it is left out, so only the parts
        // before it are parsed.
        if (StringTable.GetLabel(-535694787).Equals(parts[count - 1])) count--;
        byte[] result = new byte[count];
        for (int index = 0; index < count; index++) result[index] = ParseFlag(parts[index]);
        return result;
    }
    /// <summary>
    /// Only the single character "-" counts; "--" is treated as flag text.
    /// </summary>
    private static bool IsPlaceholder(string text) { if (text.Length == 1 && text[0] == '-') return true; return false; }
    private static byte ParseFlag(string text) {
        // Each flag must be exactly one character, so "RA" throws instead of giving two flags.
        if (text.Length != 1) throw new System.Exception(StringTable.GetLabel(-535694793) + text + StringTable.GetLabel(-535694772));
        switch (text[0]) {
            case 'R': return (byte)0x00;
            case 'A': return (byte)0x40;
            case 'V': return (byte)0x20;
        }
        // The message includes the character code, e.g. 88 for 'X'.
        throw new System.ArgumentException(StringTable.GetLabel(-535694743) + text + StringTable.GetLabel(-535693938) + ((int)text[0]).ToString() + StringTable.GetLabel(-535621368));
    }
    /// <summary>
    /// Names not ending in a digit pass; names ending in a digit must appear exactly in knownNames,
    /// so "Foo" passes and "Foo2" throws unless listed.
    /// </summary>
    private static void ValidateName(string name) {
        int index = name.Length - 1;
        if (!char.IsDigit(name[index])) return;
        while (index >= 0 && char.IsDigit(name[index])) index--;
        if (knownNames.Contains(name)) return;
        throw new System.Exception(StringTable.GetLabel(-535693896) + name + StringTable.GetLabel(-535693914));
    }
    private static int ParseInt(string text) { return int.Parse(text, ((System.IFormatProvider)(System.Globalization.CultureInfo.InvariantCulture))); }
}
