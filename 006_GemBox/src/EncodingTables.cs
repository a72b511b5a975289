/*
 * Builds glyph encodings lazily from tables read out of an embedded resource. Each getter checks
 * its field and builds the encoding on first use. LoadEncodings fills the standard, symbol and
 * differences encodings and slots 0 and 2 of the per-type array in one pass, so any of those
 * getters primes the rest. The font-specific, symbolic, MacExpert and variant encodings are each
 * built separately, and the variant is derived from the standard encoding.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

internal static partial class EncodingTables
{
    /// <summary>
    /// Each stays null until its getter or LoadEncodings first assigns it.
    /// </summary>
    private static GlyphEncoding standardEncoding;
    private static GlyphEncoding symbolEncoding;
    private static GlyphEncoding fontSpecificEncoding;
    private static GlyphEncoding symbolicEncoding;
    private static GlyphEncoding differencesEncoding;
    private static GlyphEncoding variantEncoding;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly Utf8Sequence ResourceKey = Utf8Sequence.Intern("<p xid:nodetype=\"0\"><![CDATA[<p xid:nodetype=\"0\"><t><![CDATA[k C DICTIONARY 7]]></t></p><p xid:nodetype=\"0\"><![CDATA[exceptionslig;fi fl ffi ffl]]></t></p><p xid:nodetype=\"0\"><![CDATA[rshy;]]></t></p>\r\n=");
    /// <summary>
    /// Indexed by the FontEncoding value minus one, so it has three slots.
    /// </summary>
    private static readonly GlyphEncoding[] encodingsByType = new GlyphEncoding[3];

    public static GlyphEncoding GetStandardEncoding()
    {
        // One LoadEncodings call assigns this field together with several others.
        if (standardEncoding is null)
            LoadEncodings();

        return standardEncoding;
    }

    public static SingleByteEncoding GetSymbolEncoding()
    {
        if (symbolEncoding is null)
            LoadEncodings();

        return symbolEncoding;
    }

    public static GlyphEncoding GetFontSpecificEncoding()
    {
        if (fontSpecificEncoding is null)
        {
            // ReadTables receives the writer's starting capacity and a table count of 1, and only
            // the first table is used.
            fontSpecificEncoding = new GlyphEncoding(FontEncoding.Unknown, "WinAnsiEncoding", ReadTables("<p xid:nodetype=\"0\"><![CDATA[ntilde;Ntilde;agrave;Agrave;atilde;Atilde;aacute;Aacute;Acircumflex;Acircumflex;Ecircumflex;Egrave;Eacute;Ecircumflex;Etilde;Eacute;Edieresis;Edieresis;Igrave;Iacute;Icircumflex;Icircumflex;Idieresis;Idieresis;ldot;Ntilde;]]></t></p>\r", 1449, 1)[0], false, null, null);
        }

        return fontSpecificEncoding;
    }

    public static GlyphEncoding GetSymbolicEncoding()
    {
        if (symbolicEncoding is null)
        {
            symbolicEncoding = new GlyphEncoding(FontEncoding.Unknown, "Symbol", ReadTables("\"]06#(*&+;$16%.%)(&%$#\"'#*$", 658, 1)[0], true, null, null);
        }

        return symbolicEncoding;
    }

    public static SingleByteEncoding GetDifferencesEncoding()
    {
        if (differencesEncoding is null)
            LoadEncodings();

        return differencesEncoding;
    }

    public static GlyphEncoding GetVariantEncoding()
    {
        if (variantEncoding is null)
        {
            // The variant is derived from the standard encoding, so that encoding must be loaded
            // first.
            if (standardEncoding is null)
                LoadEncodings();

            variantEncoding = standardEncoding.WithDifferences(new byte[]
            {
                234, 250,
                202, 173, 174, 175
            });
        }

        return variantEncoding;
    }

    public static GlyphEncoding GetEncodingFor(FontEncoding encoding)
    {
        // Enum values of zero or below give a negative index and return null.
        int index = (int)encoding - 1;
        if (index < 0)
            return null;

        if (encodingsByType[index] is null)
        {
            // LoadEncodings never fills slot 1, so it is built here on its own, while slots 0 and
            // 2 come from LoadEncodings.
            if (index == 1)
            {
                encodingsByType[1] = new GlyphEncoding(FontEncoding.MacExpertEncoding, "MacExpertEncoding", ReadTables("&0%&0\"!/52:\"9849764%/,+(\"($%45]4=$!\"!##$$0()*+,-./2*.22(//-0*7680.3<,@>-60@3!**532X%@ $2`))!+#/(&6%,#", 1725, 1)[0], false, null, null);
            }
            else
            {
                LoadEncodings();
            }
        }

        return encodingsByType[index];
    }

    private static void LoadEncodings()
    {
        // A single writer is shared by both ReadTables calls below.
        var writer = new ByteWriter(1483);
        // Four tables are read, and their order fixes which encoding each one becomes below.
        var characterLists = ReadTables("⦍֜֟֡ĞĞĞĞ֥֢֩֜֙࠘ā鯣֋֔֔㰤倜Ԣ䲣ࠞࠃத㰨泬䰔࠙Ũᠢլ઀ࠇⴄᰔឤᴠᥰᜠᄬ㐢Ԣᄸᬨᬤᰔᰖäڨᤰᴠ㠈䤚䤢㜠㜊㜊䈠䄴㄂䔜䐠䜤䜢䜦䔜䐠Ƞ㈤㐦倠汫䰸䱸氚ᰬ洬Ͱ㈊⬜ҀḰɀ′値仮㐨汮䴸䱸氚ᴨ洮Ԭᴨɀ。𠬲㠘ᴰ〰㠘䬀ᤠ晱ᐤ汮圼ᰨ洮ज䀞伢洯浤䀰䌤桪档姬牤景浴䤸摳æĀÀ", writer, 4);

        standardEncoding = new GlyphEncoding(FontEncoding.Unknown, "StandardEncoding", characterLists[0], false, null, null);
        encodingsByType[0] = new GlyphEncoding(FontEncoding.MacRomanEncoding, "MacRomanEncoding", characterLists[1], false, null, new MixedValue[] { new MixedValue(202, '\u00a0', 32) });
        // The fallback delegate yields null for values up to 32 and a bullet for anything higher.
        encodingsByType[2] = new GlyphEncoding(FontEncoding.WinAnsiEncoding, "WinAnsiEncoding", characterLists[2], false, c => c <= 32 ? null : '•', new MixedValue[] { new MixedValue(173, '\u00ad', 45), new MixedValue(160, '\u00a0', 32) });
        symbolEncoding = new GlyphEncoding(FontEncoding.Unknown, "PdfDocEncoding", characterLists[3], false, null, new MixedValue[] { new MixedValue(9, '\t', 9), new MixedValue(10, '\n', 10), new MixedValue(13, '\r', 13) });

        // Read after the first call with the same writer, so this call depends on that order.
        var glyphCharacters = ReadTables("䲱", writer, 1)[0];
        var macRomanCharacters = characterLists[1];
        for (int code = 0; code < macRomanCharacters.Length; code++)
        {
            var character = macRomanCharacters[code];
            // Every MacRoman entry that has data, except codes 202 and 219, overwrites the glyph
            // table entry at the same code.
            if (character.data is not null && code != 202 && code != 219)
                glyphCharacters[code] = character;
        }

        differencesEncoding = new GlyphEncoding(FontEncoding.Unknown, "AdobeGlyphList", glyphCharacters, false, null, null);
    }

    /// <summary>
    /// This overload gives each call its own new writer with the given capacity.
    /// </summary>
    private static ByteSlice[][] ReadTables(string input, int size, int count) => ReadTables(input, new ByteWriter(size), count);

    private static IEnumerable<string> ReadLines(string input)
    {
        using TextReader reader = new StreamReader(ResourceLoader2.GetResourceStream(typeof(GlyphNameCodec).Assembly, "Resources.g", input), Encoding.ASCII);
        string line;
        // Lines are yielded lazily, and the reader is disposed when enumeration ends or the
        // enumerator is disposed.
        while ((line = reader.ReadLine()) is not null)
            yield return line;
    }
}
