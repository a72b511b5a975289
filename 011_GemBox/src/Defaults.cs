/*
 * Builds and caches the character maps for the built-in single-byte encodings, loading their
 * tables lazily from an embedded resource. Each public getter checks its own cached field. When
 * that field is null, the getter either builds that one map directly or calls Initialize, which
 * fills the standard, Mac Roman, WinAnsi, symbol and combined maps in one pass over a shared
 * buffer. GetEncoding maps a SourceKind to a slot of a three-element array. GetFallbackEncoding
 * derives its map from the standard one, so it runs Initialize first when the standard map is
 * missing.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

internal static partial class Defaults
{
    /// <summary>
    /// Each stays null until a getter or Initialize assigns it, and the getters test only these
    /// fields to decide whether to build.
    /// </summary>
    private static CharMap standardEncoding;
    private static CharMap symbolEncoding;
    private static CharMap symbolFontEncoding;
    private static CharMap zapfDingbatsEncoding;
    private static CharMap combinedEncoding;
    private static CharMap fallbackEncoding;

    /// <summary>
    /// The attribute hides this field from debugger variable windows; its value is interned from a
    /// StringTable entry.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly BinarySequence stringLookup = BinarySequence.Intern(StringTable.bvwc(-1060730793));

    /// <summary>
    /// Slots are indexed by SourceKind minus one. Initialize fills slot 0 with the Mac Roman map
    /// and slot 2 with the WinAnsi map, and GetEncoding fills slot 1 itself with the Mac Expert
    /// map.
    /// </summary>
    private static readonly CharMap[] encodings = new CharMap[3];

    public static CharMap GetStandardEncoding()
    {
        if (standardEncoding == null)
        {
            Initialize();
        }

        return standardEncoding;
    }

    public static CharMapBase GetSymbolEncoding()
    {
        if (symbolEncoding == null)
        {
            Initialize();
        }

        return symbolEncoding;
    }

    public static CharMap GetSymbolFontEncoding()
    {
        if (symbolFontEncoding == null)
        {
            // Loads its own table into a fresh buffer instead of calling Initialize, so asking for
            // this map does not load the other maps.
            symbolFontEncoding = new CharMap(
                SourceKind.Unknown,
                StringTable.bvwc(-1061103225),
                LoadTable(StringTable.bvwc(-1061103123), 1449, 1)[0],
                false,
                null,
                null);
        }

        return symbolFontEncoding;
    }

    public static CharMap GetZapfDingbatsEncoding()
    {
        if (zapfDingbatsEncoding == null)
        {
            // Built the same way as the symbol font map, but passes true as the fourth constructor
            // argument.
            zapfDingbatsEncoding = new CharMap(
                SourceKind.Unknown,
                StringTable.bvwc(-1061103153),
                LoadTable(StringTable.bvwc(-1061103149), 658, 1)[0],
                true,
                null,
                null);
        }

        return zapfDingbatsEncoding;
    }

    public static CharMapBase GetCombinedEncoding()
    {
        if (combinedEncoding == null)
        {
            Initialize();
        }

        return combinedEncoding;
    }

    public static CharMap GetFallbackEncoding()
    {
        if (fallbackEncoding == null)
        {
            // The derived map needs the standard map, so Initialize runs first if that map is
            // still null.
            if (standardEncoding == null)
            {
                Initialize();
            }

            // The fallback is the standard map passed through shp with these six byte codes.
            fallbackEncoding = standardEncoding.shp(new byte[] { 234, 250, 202, 173, 174, 175 });
        }

        return fallbackEncoding;
    }

    public static CharMap GetEncoding(SourceKind kind)
    {
        // Example: a kind whose value is 3 gives index 2, the WinAnsi slot, while a value of 0 or
        // below returns null.
        int index = (int)kind - 1;
        if (index < 0)
        {
            return null;
        }

        if (encodings[index] == null)
        {
            // Only slot 1 is built on its own. Any other empty slot comes from Initialize, which
            // also rebuilds the standard, symbol and combined maps.
            if (index == 1)
            {
                encodings[1] = new CharMap(
                    SourceKind.MacExpertEncoding,
                    StringTable.bvwc(-1061103356),
                    LoadTable(StringTable.bvwc(-1061103251), 1725, 1)[0],
                    false,
                    null,
                    null);
            }
            else
            {
                Initialize();
            }
        }

        return encodings[index];
    }

    private static void Initialize()
    {
        // One buffer with capacity 1483 is shared by both LoadTable calls below. The four tables
        // come back in the order standard, Mac Roman, WinAnsi, symbol.
        var buffer = new ByteBuffer(1483);
        var tables = LoadTable(StringTable.bvwc(-1061103281), buffer, 4);
        standardEncoding = new CharMap(
            SourceKind.Unknown,
            StringTable.bvwc(-1061102941),
            tables[0],
            false,
            null,
            null);

        // Mac Roman gets a single difference entry, pairing code 202 with a no-break space and 32.
        encodings[0] = new CharMap(
            SourceKind.MacRomanEncoding,
            StringTable.bvwc(-1061102965),
            tables[1],
            false,
            null,
            new[]
            {
                new EncodingDifference(202, '\u00A0', 32)
            });

        encodings[2] = new CharMap(
            SourceKind.WinAnsiEncoding,
            StringTable.bvwc(-1061102957),
            tables[2],
            false,
            (byte x) =>
            {
                if (x <= 32)
                {
                    return null;
                }
                else
                {
                    return '•';
                }
            },
            new[]
            {
                new EncodingDifference(173, '\u00AD', 45),
                new EncodingDifference(160, '\u00A0', 32)
            });

        // The symbol map lists tab, line feed and carriage return as differences that map each
        // code to itself.
        symbolEncoding = new CharMap(
            SourceKind.Unknown,
            StringTable.bvwc(-1061102854),
            tables[3],
            false,
            null,
            new[]
            {
                new EncodingDifference(9, '\t', 9),
                new EncodingDifference(10, '\n', 10),
                new EncodingDifference(13, '\r', 13)
            });

        // The combined map starts from its own table. Every Mac Roman entry with a non-null bejw
        // then overwrites it, except codes 202 and 219, which keep the combined table's entries.
        var combined = LoadTable(StringTable.bvwc(-1061102912), buffer, 1)[0];
        var macRoman = tables[1];
        for (int i = 0; i < macRoman.Length; i++)
        {
            var entry = macRoman[i];
            if (entry.bejw != null && i != 202 && i != 219)
            {
                combined[i] = entry;
            }
        }

        combinedEncoding = new CharMap(
            SourceKind.Unknown,
            StringTable.bvwc(-1061103052),
            combined,
            false,
            null,
            null);
    }

    /// <summary>
    /// Gives each caller its own buffer of the stated capacity. The count sets how many tables come
    /// back, and callers index from 0 up to count minus one.
    /// </summary>
    private static ByteSegment[][] LoadTable(string resourceName, int size, int count)
    {
        return LoadTable(resourceName, new ByteBuffer(size), count);
    }

    /// <summary>
    /// Yields the ASCII lines of a resource found through the assembly of NameCodec. The reader,
    /// and the stream with it, is disposed when enumeration ends or the enumerator is disposed.
    /// </summary>
    private static IEnumerable<string> ReadLines(string resourceName)
    {
        Stream stream = ResourceLoader2.bwyi(typeof(NameCodec).Assembly, StringTable.bvwc(-1061103526), resourceName);
        using (var streamReader = new StreamReader(stream, Encoding.ASCII))
        {
            string nextEntry;
            while ((nextEntry = streamReader.ReadLine()) != null)
            {
                yield return nextEntry;
            }
        }
    }
}
