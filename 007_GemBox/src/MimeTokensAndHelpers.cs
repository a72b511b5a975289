/*
 * Reads and writes header-style tokens, and also holds a few small unrelated helpers. The core is
 * a 128-entry table of character-class bit flags, built once in the MimeTokens static constructor.
 * Every classification test, ReadWhile, ReadToken and EncodeToken consult that table. All reading
 * methods follow one protocol on a DisposableBase reader: GetSecondaryCode gives the current
 * character, a negative value means input is exhausted, and Advance moves on and returns false at
 * the end. Comparing GetPrimaryCode before and after a read tells whether anything was consumed.
 * Alongside sit span-to-number wrappers, a 75-byte line folder, a paper-size lookup, two plain
 * containers and shared constants for a sector-based file base class.
 */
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

// ReSharper disable ArrangeThisQualifier
// ReSharper disable EmptyConstructor
// ReSharper disable InconsistentNaming
// ReSharper disable MemberHidesStaticFromOuterClass
// ReSharper disable SuggestUseVarKeywordEvident
// ReSharper disable PartialTypeWithSinglePart
// ReSharper disable InvokeAsExtensionMethod
// ReSharper disable ReturnTypeCanBeEnumerable.Local

#pragma warning disable 3021

#endregion

#pragma warning disable 1591

internal static class SpanParsingExtensions
{
    /// <summary>
    /// Each overload except ParseIntInBase turns the span into a string and passes it to the
    /// matching BCL Parse or TryParse, so every call allocates. The overloads without style and
    /// provider use the current culture's default number parsing.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static double ParseDouble(this ReadOnlySpan<char> value)
    {
        return double.Parse(value.ToString());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static double ParseDouble(
        this ReadOnlySpan<char> value,
        NumberStyles style,
        IFormatProvider provider)
    {
        return double.Parse(value.ToString(), style, provider);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int ParseInt(this ReadOnlySpan<char> value)
    {
        return int.Parse(value.ToString());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int ParseInt(
        this ReadOnlySpan<char> value,
        NumberStyles style,
        IFormatProvider provider)
    {
        return int.Parse(value.ToString(), style, provider);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int ParseIntInBase(
        this ReadOnlySpan<char> value,
        int numberBase)
    {
        // Unlike its neighbours, this one keeps the span and delegates to
        // NumberParser2.ParseInt32, passing numberBase and a fixed 0 as the third argument.
        return NumberParser2.ParseInt32(value, numberBase, 0);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float ParseFloat(this ReadOnlySpan<char> value)
    {
        return float.Parse(value.ToString());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float ParseFloat(
        this ReadOnlySpan<char> value,
        NumberStyles style,
        IFormatProvider provider)
    {
        return float.Parse(value.ToString(), style, provider);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static long ParseLong(this ReadOnlySpan<char> value)
    {
        return long.Parse(value.ToString());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static long ParseLong(
        this ReadOnlySpan<char> value,
        NumberStyles style,
        IFormatProvider provider)
    {
        return long.Parse(value.ToString(), style, provider);
    }

    /// <summary>
    /// The Try variants report failure through the returned bool and leave result at the type's
    /// default, as the BCL TryParse methods do, rather than throwing.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool TryParseDouble(
        this ReadOnlySpan<char> value,
        out double result)
    {
        return double.TryParse(value.ToString(), out result);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool TryParseDouble(
        this ReadOnlySpan<char> value,
        NumberStyles style,
        IFormatProvider provider,
        out double result)
    {
        return double.TryParse(value.ToString(), style, provider, out result);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool TryParseInt(
        this ReadOnlySpan<char> value,
        out int result)
    {
        return int.TryParse(value.ToString(), out result);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool TryParseInt(
        this ReadOnlySpan<char> value,
        NumberStyles style,
        IFormatProvider provider,
        out int result)
    {
        return int.TryParse(value.ToString(), style, provider, out result);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool TryParseFloat(
        this ReadOnlySpan<char> value,
        out float result)
    {
        return float.TryParse(value.ToString(), out result);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool TryParseFloat(
        this ReadOnlySpan<char> value,
        NumberStyles style,
        IFormatProvider provider,
        out float result)
    {
        return float.TryParse(value.ToString(), style, provider, out result);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool TryParseLong(
        this ReadOnlySpan<char> value,
        out long result)
    {
        return long.TryParse(value.ToString(), out result);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool TryParseLong(
        this ReadOnlySpan<char> value,
        NumberStyles style,
        IFormatProvider provider,
        out long result)
    {
        return long.TryParse(value.ToString(), style, provider, out result);
    }
}

/// <summary>
/// Writes a logical line as several physical lines. The first part is written as is, and every
/// later part is prefixed with a pooled string, so no part's measured text exceeds 75 bytes in the
/// writer's own encoding.
/// </summary>
internal sealed class LineWrapWriter : IContentLineWriter
{
    private readonly TextWriter writer;

    public LineWrapWriter(TextWriter writer)
    {
        this.writer = writer;
    }

    /// <summary>
    /// Byte counts use writer.Encoding, so multi-byte characters shorten a part. A line already
    /// within 75 bytes, including an empty one, comes back as a single part, which WriteWrapped
    /// depends on when it calls First().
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
            // The prefix ending at index is re-encoded on each step. A cut is made only once the
            // prefix has grown one character past the limit. In a single-byte encoding, a
            // 100-character line first exceeds the limit at index 76, which gives part [0,75) and
            // progress 75.
            if (writer.Encoding.GetByteCount(line.Substring(progress, index - progress)) > 75)
            {
                // Drops the last character of the over-long prefix so the emitted part is back
                // within 75 bytes. Progress then restarts at that dropped character, so it opens
                // the next part and nothing is lost.
                result.Add(line.Substring(progress, index - progress - 1));
                progress = index - 1;
            }
        }

        // Whatever remains after the final cut becomes the last part. In the 100-character example
        // that is the 25 characters from index 75 onward.
        result.Add(line.Substring(progress, index - progress));

        return result;
    }

    public void WriteWrapped(string line)
    {
        IList<string> parts = SplitLine(line);
        // Only the first part goes out without the continuation prefix. The prefix is added
        // outside SplitLine, so its bytes are not counted against the 75-byte limit.
        writer.WriteLine(parts.First());
        foreach (string part in parts.Skip(1))
        {
            writer.WriteLine(StringPool.GetString(-1530272190) + part);
        }
    }
}

/// <summary>
/// Maps integer paper-size codes to stored width and height pairs and converts them by a factor. It
/// can also search for the code whose dimensions best match a given size.
/// </summary>
internal static class PaperSizes
{
    /// <summary>
    /// Immutable width and height pair as stored in the table. Width is the first constructor
    /// argument, and in every table entry it is the smaller value.
    /// </summary>
    struct Dimensions
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int width;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int height;

        public Dimensions(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int GetWidth()
        {
            return width;
        }

        public int GetHeight()
        {
            return height;
        }
    }

    /// <summary>
    /// In every entry the first number is smaller than the second, which FindNearestSize relies on
    /// after it swaps its own inputs so that width is not larger than height.
    /// </summary>
    private static readonly Dictionary<int, Dimensions> sizes =
        new Dictionary<int, Dimensions>()
        {
            { 1, new Dimensions(12240, 15840) },
            { 5, new Dimensions(12240, 20160) },
            { 7, new Dimensions(10440, 15120) },
            { 8, new Dimensions(16839, 23814) },
            { 9, new Dimensions(11907, 16839) },
            { 11, new Dimensions(8391, 11907) },
            { 12, new Dimensions(14169, 20013) },
            { 17, new Dimensions(15840, 24480) },
            { 27, new Dimensions(6237, 12474) },
            { 28, new Dimensions(9185, 12984) },
            { 34, new Dimensions(9974, 14169) },
            { 66, new Dimensions(23814, 33676) },
            { 70, new Dimensions(5954, 8391) }
        };

    /// <summary>
    /// Callers should check this first, because the other public methods index the dictionary
    /// directly and throw KeyNotFoundException for codes not listed here.
    /// </summary>
    public static bool HasNoSize(int paperSize)
    {
        return !PaperSizes.sizes.ContainsKey(paperSize);
    }

    /// <summary>
    /// The stored value is multiplied by 1/1440. For code 1 unrotated this gives 12240/1440 = 8.5,
    /// and GetInchesAcross gives 15840/1440 = 11.
    /// </summary>
    public static double GetInchesAlong(int paperSize, bool rotated)
    {
        return PaperSizes.GetAlong(PaperSizes.sizes[paperSize], rotated, factor: 1D / 1440);
    }

    public static double GetInchesAcross(int paperSize, bool rotated)
    {
        return PaperSizes.GetAcross(PaperSizes.sizes[paperSize], rotated, factor: 1D / 1440);
    }

    /// <summary>
    /// Despite sharing the naming of the two methods above, this uses a factor of 0.05. For code 1
    /// it yields along 612 and across 792. This is the same scale FindNearestSize expects for its
    /// inputs.
    /// </summary>
    public static void GetBothInches(int paperSize, bool rotated, out double along, out double across)
    {
        PaperSizes.GetBoth(PaperSizes.sizes[paperSize], rotated, factor: 5D / 100, out along, out across);
    }

    /// <summary>
    /// Picks the code whose dimensions minimise the larger of the width and height differences,
    /// working at the 0.05 scale. The returned difference is expressed back at that scale. Example:
    /// (792, 612) is swapped to (612, 792) and scaled to (12240, 15840), which matches code 1
    /// exactly, so the result is 1 with difference 0.
    /// </summary>
    public static int FindNearestSize(double width, double height, out double difference)
    {
        // Normalises orientation so a landscape request compares against the portrait-stored
        // table.
        if (width > height)
        {
            StringUtilities.Swap(ref width, ref height);
        }

        int paperSize;

        double widthDifference, heightDifference;

        // Dividing by 0.05 undoes the factor used by GetBothInches, bringing inputs onto the
        // table's stored scale.
        double scaledWidth = width / 0.05;
        double scaledHeight = height / 0.05;

        // Starting at MaxValue means that, with finite inputs, the first entry always qualifies,
        // so -1 survives only when the differences are NaN or infinite.
        difference = double.MaxValue;
        paperSize = -1;
        foreach (KeyValuePair<int, Dimensions> entry in PaperSizes.sizes)
        {
            widthDifference = Math.Abs(entry.Value.GetWidth() - scaledWidth);
            heightDifference = Math.Abs(entry.Value.GetHeight() - scaledHeight);

            // Requiring both differences to be within the current best is the same as requiring
            // their maximum to be. The test uses less-than-or-equal, so a later entry with an
            // equal maximum replaces an earlier one.
            if (widthDifference <= (difference) && heightDifference <= (difference))
            {
                difference = Math.Max(widthDifference, heightDifference);
                paperSize = entry.Key;
            }

            // An exact match cannot be beaten, so the scan stops early.
            if (difference == 0D)
            {
                break;
            }
        }

        // Converts the table-scale difference back to the caller's scale. For example, a table gap
        // of 20 becomes 1.
        difference *= 0.05;

        return paperSize;
    }

    static void GetBoth(Dimensions dimensions, bool rotated, double factor, out double along, out double across)
    {
        along = GetAlong(dimensions, rotated, factor);
        across = GetAcross(dimensions, rotated, factor);
    }

    /// <summary>
    /// Rotation swaps which stored side is reported as along. Unrotated, along is the width and
    /// across is the height.
    /// </summary>
    static double GetAlong(Dimensions dimensions, bool rotated, double factor)
    {
        return (rotated ? dimensions.GetHeight() : dimensions.GetWidth()) * factor;
    }

    static double GetAcross(Dimensions dimensions, bool rotated, double factor)
    {
        return (rotated ? dimensions.GetWidth() : dimensions.GetHeight()) * factor;
    }
}

/// <summary>
/// Holds two separately growing lists of byte arrays. The getters return the live lists, so callers
/// add and read chunks directly and all callers share the same instances.
/// </summary>
internal sealed class ByteChunkHolder
{
    private readonly IList<byte[]> chunks = new List<byte[]>();
    private readonly IList<byte[]> extraChunks = new List<byte[]>();

    public ByteChunkHolder()
    {
    }

    public IList<byte[]> GetChunks()
    {
        return this.chunks;
    }

    public IList<byte[]> GetExtraChunks()
    {
        return this.extraChunks;
    }
}

/// <summary>
/// Mutable pair of strings with JSON names set for System.Text.Json, so the two properties
/// serialize and deserialize as contentType and content.
/// </summary>
internal sealed class ContentPart
{
    private string contentType;
    private string content;

    public ContentPart()
    {
    }

    [JsonPropertyName("contentType")]
    public string ContentType
    {
        get { return contentType;}
        set { contentType = value; }
    }

    [JsonPropertyName("content")]
    public string Content
    {
        get { return content; }
        set { content = value; }
    }
}

/// <summary>
/// Tokenizer and encoder over 7-bit characters. A static lookup table gives each code 0–127 a set
/// of CharClass flags, and the reading methods consume characters from a DisposableBase reader into
/// a StringBuilder according to those flags.
/// </summary>
internal static class MimeTokens
{
    /// <summary>
    /// Bit flags combined per character in charClasses. A character can belong to many classes at
    /// once, and Has tests for all requested bits together.
    /// </summary>
    enum CharClass
    {
        Ctl = 0x1,
        Lwsp = 0x2,
        Alpha = 0x4,
        Digit = 0x8,
        Hex = 0x10,
        Atom = 0x20,
        FieldName = 0x40,
        FieldParameter = 0x80,
        QuotedPrintable = 0x100,
        Qtext = 0x200,
        Qphrase = 0x400,
        Qparameter = 0x800,
        DigestToken = 0x1000,
        ImapAtom = 0x2000,
        Boundary = 0x4000,
        /// <summary>
        /// 0x7BE0 is the OR of Atom, FieldName, FieldParameter, QuotedPrintable, Qtext, Qparameter,
        /// DigestToken, ImapAtom and Boundary. It excludes Qphrase and the Ctl, Lwsp, Alpha, Digit
        /// and Hex bits, which the constructor adds separately.
        /// </summary>
        Tokens = 0x7BE0,
    }

    /// <summary>
    /// Indexed by character code 0–127 and filled only in the static constructor. Codes 128 and
    /// above are never looked up, because Has rejects them first.
    /// </summary>
    static readonly MimeTokens.CharClass[] charClasses;
    public static readonly byte[] crlf = new byte[] { 0x0D, 0x0A };
    /// <summary>
    /// Both tables are indexed by a nibble value 0–15 in ToHex, and they differ only in the entries
    /// for 10–15.
    /// </summary>
    public static readonly byte[] hexUpper = new byte[]{ 0x30, 0x31, 0x32, 0x33, 0x34, 0x35, 0x36, 0x37,
                                                        0x38, 0x39, 0x41, 0x42, 0x43, 0x44, 0x45, 0x46 };
    public static readonly byte[] hexLower = new byte[]{ 0x30, 0x31, 0x32, 0x33, 0x34, 0x35, 0x36, 0x37,
                                                        0x38, 0x39, 0x61, 0x62, 0x63, 0x64, 0x65, 0x66 };
    /// <summary>
    /// Builds the table in two phases. The range loops assign base classes to fixed code ranges,
    /// then the AddClass and RemoveClass calls adjust individual characters. The removals must run
    /// after the loops, since the loops overwrite entries with plain assignment.
    /// </summary>
    static MimeTokens()
    {
        charClasses = new MimeTokens.CharClass[128];
        // Codes 0x00–0x1F get only Ctl. Together with 0x7F below, these are the only codes that
        // ever carry Ctl, because no later call adds or removes it.
        for (int c = 0x00; c < 0x20; c++)
        {
            charClasses[c] = MimeTokens.CharClass.Ctl;
        }

        // The loops start at 0x21, so code 0x20 begins with no class at all and can only gain bits
        // through AddClass. That is why a space never has Atom.
        for (int c = 0x21; c < 0x30; c++)
        {
            charClasses[c] = MimeTokens.CharClass.Tokens;
        }

        // Only 0x30–0x39 receive Digit, and nothing later changes it. ReadInt depends on this when
        // it subtracts 48 to get the digit value.
        for (int c = 0x30; c < 0x3A; c++)
        {
            charClasses[c] = 
                (MimeTokens.CharClass.Digit | MimeTokens.CharClass.Hex | MimeTokens.CharClass.Qphrase | MimeTokens.CharClass.Tokens);
        }

        for (int c = 0x3A; c < 0x41; c++)
        {
            charClasses[c] = MimeTokens.CharClass.Tokens;
        }

        for (int c = 0x41; c < 0x5B; c++)
        {
            charClasses[c] = 
                (MimeTokens.CharClass.Alpha | MimeTokens.CharClass.Qphrase | MimeTokens.CharClass.Tokens);
        }

        for (int c = 0x5B; c < 0x61; c++)
        {
            charClasses[c] = MimeTokens.CharClass.Tokens;
        }

        for (int c = 0x61; c < 0x7B; c++)
        {
            charClasses[c] = 
                (MimeTokens.CharClass.Alpha | MimeTokens.CharClass.Qphrase | MimeTokens.CharClass.Tokens);
        }

        for (int c = 0x7B; c < 0x7F; c++)
        {
            charClasses[c] = MimeTokens.CharClass.Tokens;
        }

        charClasses[0x7F] = MimeTokens.CharClass.Ctl;

        // The AddClass calls only widen classes for the listed characters. The RemoveClass calls
        // that follow carve exceptions out of the broad Tokens set.
        AddClass(StringPool.GetString(-1530332659), MimeTokens.CharClass.Lwsp | MimeTokens.CharClass.QuotedPrintable);
        AddClass(StringPool.GetString(-1530332666), MimeTokens.CharClass.Hex);
        AddClass(StringPool.GetString(-1530332655), MimeTokens.CharClass.Qphrase);
        AddClass(StringPool.GetString(-1530272190), MimeTokens.CharClass.FieldParameter);
        RemoveClass(StringPool.GetString(-1530269366), MimeTokens.CharClass.QuotedPrintable | MimeTokens.CharClass.Qtext | MimeTokens.CharClass.Qphrase);
        RemoveClass(StringPool.GetString(-1530326219), MimeTokens.CharClass.Qtext | MimeTokens.CharClass.Qphrase);
        RemoveClass(StringPool.GetString(-1530332635), MimeTokens.CharClass.Atom);
        RemoveClass(StringPool.GetString(-1530269235), MimeTokens.CharClass.FieldName);
        RemoveClass(StringPool.GetString(-1530332623), MimeTokens.CharClass.FieldParameter);
        RemoveClass(StringPool.GetString(-1530332577), MimeTokens.CharClass.Qparameter);
        RemoveClass(StringPool.GetString(-1530332572), MimeTokens.CharClass.DigestToken);
        RemoveClass(StringPool.GetString(-1530332532), MimeTokens.CharClass.ImapAtom);
        RemoveClass(StringPool.GetString(-1530332541), MimeTokens.CharClass.Boundary);
        RemoveClass(StringPool.GetString(-1530332506), MimeTokens.CharClass.QuotedPrintable | MimeTokens.CharClass.Qtext | MimeTokens.CharClass.Qphrase);
    }

    private static void AddClass(string characters, MimeTokens.CharClass charClass)
    {
        for (int index = 0x00; index < characters.Length; index++)
        {
            // The character's code is used directly as the table index. OR keeps any classes the
            // character already has.
            charClasses[(byte)characters[index]] |= charClass;
        }
    }

    private static void RemoveClass(string characters, MimeTokens.CharClass charClass)
    {
        for (int index = 0x00; index < characters.Length; index++)
        {
            // Clears only the given bits and leaves the character's other classes untouched.
            charClasses[(byte)characters[index]] &= ~charClass;
        }
    }

    /// <summary>
    /// Codes outside 0–127, including the -1 end marker, are never in any class. A multi-bit mask
    /// matches only when every bit is present.
    /// </summary>
    static bool Has(int c, MimeTokens.CharClass charClass)
    {
        return c >= 0x00 && c < 0x80 &&
               (charClasses[c] & charClass) == charClass;
    }

    /// <summary>
    /// Appends characters while they carry all bits of charClass, stopping at the first that does
    /// not. That character is left unconsumed for the caller.
    /// </summary>
    static void ReadWhile(DisposableBase reader, 
                        System.Text.StringBuilder builder, 
                        MimeTokens.CharClass charClass, 
                        bool throwOnEnd, 
                        bool throwOnEmpty, 
                        bool allowInternational
        )
    {
        // When already at the end, nothing is read and throwOnEmpty is not checked. Only
        // throwOnEnd decides whether this is an error.
        if (reader.GetSecondaryCode() < 0)
        {
            if (throwOnEnd)
            {
                MimeTokens.ThrowEndOfStream();
            }
        }
        else
        {
            // Remembers the position so that, after the loop, an unchanged position means no
            // character was accepted.
            int start = reader.GetPrimaryCode();

            do
            {
                // Non-ASCII characters cannot be looked up in the table. They are either taken as
                // part of the token, when allowInternational is set, or rejected with a
                // FormatException.
                if (reader.GetSecondaryCode() > 0x7F)
                {
                    if (allowInternational)
                    {
                        builder.Append((char)reader.GetSecondaryCode());
                    }
                    else
                    {
                        throw new FormatException(StringPool.GetString(-1530332482));
                    }
                }
                else if ((charClasses[reader.GetSecondaryCode()] & charClass) == charClass)
                {
                    builder.Append((char)reader.GetSecondaryCode());
                }
                else
                {
                    break;
                }
            } while (reader.Advance());

            // Running out of input while still inside a token counts as an error when throwOnEnd
            // is set, even if characters were read. The emptiness check applies only when the read
            // stopped on a real character.
            if (reader.GetSecondaryCode() < 0 & throwOnEnd)
            {
                MimeTokens.ThrowEndOfStream();
            }
            else if (throwOnEmpty && (start == reader.GetPrimaryCode()))
            {
                MimeTokens.ThrowFormatError();
            }
        }
    }

    /// <summary>
    /// Lets callers pass a raw flag value. The int is cast to CharClass, so any combination of bits
    /// is accepted and all of them must be present.
    /// </summary>
    public static bool IsInClass(int charClass, byte c)
    {
        return MimeTokens.Has(c, (MimeTokens.CharClass)charClass);
    }

    public static int GetEncodedLimit(EncodingMode mode)
    {
        switch (mode)
        {
            case EncodingMode.EncodedText:
                return 512;
            case EncodingMode.EncodedPhrase:
                return 1024;
            default:
                return 256;
        }
    }

    public static void ThrowEndOfStream()
    {
        throw new EndOfStreamException(StringPool.GetString(-1530332457));
    }

    public static void ThrowFormatError()
    {
        throw new FormatException(StringPool.GetString(-1530332425));
    }

    /// <summary>
    /// Tests only space (32) and tab (9), independent of the table's Lwsp bits.
    /// </summary>
    public static bool IsSpaceOrTab(int c)
    {
        return c == 32 || c == 9;
    }

    public static bool IsControl(int c)
    {
        return MimeTokens.Has(c, MimeTokens.CharClass.Ctl);
    }

    public static bool IsDigit(int c)
    {
        return MimeTokens.Has(c, MimeTokens.CharClass.Digit);
    }

    public static bool IsHex(int c)
    {
        return MimeTokens.Has(c, MimeTokens.CharClass.Hex);
    }

    public static bool IsAlpha(int c)
    {
        return MimeTokens.Has(c, MimeTokens.CharClass.Alpha);
    }

    public static bool IsAtom(int c)
    {
        return MimeTokens.Has(c, MimeTokens.CharClass.Atom);
    }

    public static bool IsFieldName(int c)
    {
        return MimeTokens.Has(c, MimeTokens.CharClass.FieldName);
    }

    /// <summary>
    /// Encodes the whole array.
    /// </summary>
    public static string ToHex(byte[] bytes, bool upperCase)
    {
        return MimeTokens.ToHex(bytes, 0x00, bytes.Length, upperCase);
    }

    public static bool IsImapAtom(char c)
    {
        return MimeTokens.Has(c, MimeTokens.CharClass.ImapAtom);
    }

    /// <summary>
    /// Emits two digits per byte, high nibble first, for bytes in [start, end). For example, byte
    /// 0xAB gives digits[10] followed by digits[11].
    /// </summary>
    public static string ToHex(byte[] bytes, int start, int end, bool upperCase)
    {
        byte[] digits = upperCase ? MimeTokens.hexUpper : MimeTokens.hexLower;
        System.Text.StringBuilder builder = new System.Text.StringBuilder();

        for (; start < end; start++)
        {
            builder.Append((char)digits[(bytes[start] >> 4) & 0x0F]);
            builder.Append((char)digits[(bytes[start] >> 00) & 0x0F]);
        }

        return builder.ToString();
    }

    /// <summary>
    /// Reads one token of the given kind into builder. Simple kinds only pick a class and fall
    /// through to the ReadWhile call after the switch. Structured kinds (Whitespace, Word with a
    /// leading quote, the dot-atom family, the phrases and UnquotedHeaderParameter) do their own
    /// reading and return early.
    /// </summary>
    public static void ReadToken(DisposableBase
                                       reader,
                           System.Text.StringBuilder builder,
                           TokenKind
                                       kind,
                           bool throwOnEnd,
                           bool throwOnEmpty,
                           bool strict)
    {
        // Zero means no class chosen. Every case that leaves the switch by break sets a nonzero
        // class, so the ReadWhile call after it always runs for those kinds.
        MimeTokens.CharClass charClass = 0;
        bool allowInternational = false;
        switch (kind)
        {
            case TokenKind.Alpha:
                charClass = MimeTokens.CharClass.Alpha;
                break;
            case TokenKind.Whitespace:
                MimeTokens.ReadWhile(reader, builder, MimeTokens.CharClass.Lwsp, throwOnEnd, throwOnEmpty, true);
                return;
            case TokenKind.Atom:
                charClass = MimeTokens.CharClass.Atom;
                break;
            case TokenKind.Word:
                // A leading double quote makes the word a quoted string. Its contents, without the
                // quotes, are appended instead of an atom.
                if (reader.GetSecondaryCode() == 0x22)
                {
                    MimeTokens.ReadQuotedString(reader, builder, throwOnEnd, throwOnEmpty);
                    return;
                }

                charClass = MimeTokens.CharClass.Atom;
                break;
            case TokenKind.HeaderName:
                charClass = MimeTokens.CharClass.FieldName;
                break;
            // This is the only simple kind that accepts non-ASCII characters.
            case TokenKind.HeaderParameter:
                charClass = MimeTokens.CharClass.FieldParameter;
                allowInternational = true;
                break;
            case TokenKind.EncodedWordParameter:
                charClass = MimeTokens.CharClass.Qparameter;
                break;
            case TokenKind.DigestToken:
                charClass = MimeTokens.CharClass.DigestToken;
                break;
            case TokenKind.ImapAtom:
                charClass = MimeTokens.CharClass.ImapAtom;
                break;
            case TokenKind.InternationalDotAtom:
            case TokenKind.InternationalSpacedDotAtom:
            case TokenKind.DotAtom:
            case TokenKind.SpacedDotAtom:
                // The international variants only switch on non-ASCII acceptance and then behave
                // like their plain counterparts. The rest of the loop compares against DotAtom and
                // SpacedDotAtom alone.
                if (kind == TokenKind.InternationalDotAtom || kind == TokenKind.InternationalSpacedDotAtom)
                {
                    allowInternational = true;
                    kind = kind == TokenKind.InternationalDotAtom ? TokenKind.DotAtom : TokenKind.SpacedDotAtom;
                }

                while (true)
                {
                    int current = reader.GetSecondaryCode();
                    if (current == -1)
                    {
                        if (throwOnEnd)
                        {
                            MimeTokens.ThrowEndOfStream();
                        }

                        return;
                    }

                    // Space, tab and an opening parenthesis end a plain DotAtom and are left
                    // unconsumed. A SpacedDotAtom skips them with any comments and continues, so
                    // atom runs x and y written as "x . y" come out as "x.y".
                    if (current == 0x09 || current == 0x20 || current == 0x28)
                    {
                        if (kind == TokenKind.DotAtom)
                        {
                            return;
                        }

                        MimeTokens.SkipCFWS(reader, throwOnEnd);
                        continue;
                    }

                    // Quoted segments are appended inside the dot-atom without their quotes.
                    if (current == 0x22)
                    {
                        MimeTokens.ReadQuotedString(reader, builder, throwOnEnd, throwOnEmpty);
                        continue;
                    }

                    // Dots are copied one at a time between atom runs, and nothing checks whether
                    // they are doubled or at the ends.
                    if (current == 0x2E)
                    {
                        builder.Append((char)reader.GetSecondaryCode());
                        reader.Advance();
                        continue;
                    }

                    // Any other non-atom character ends the token. In strict mode only '@' and '>'
                    // may end it quietly, and anything else raises a FormatException naming the
                    // character.
                    if (!MimeTokens.Has(reader.GetSecondaryCode(), MimeTokens.CharClass.Atom))
                    {
                        if (strict && (reader.GetSecondaryCode() != 0x40 && reader.GetSecondaryCode() != 0x3E))
                        {
                                throw new FormatException(StringPool.GetString(-1530332372) + (char)reader.GetSecondaryCode() + StringPool.GetString(-1530332357));
                        }

                        // This break leaves the while loop, not the switch, so the method returns
                        // at the line after the loop.
                        break;
                    }

                    // The current character is known to be an atom character here, so this read
                    // always consumes at least one and the loop makes progress.
                    MimeTokens.ReadWhile(reader, builder, MimeTokens.CharClass.Atom, throwOnEnd, throwOnEmpty, allowInternational);
                }

                return;
            case TokenKind.Phrase:
            case TokenKind.InternationalPhrase:
                // The loop runs while the previous iteration moved the reader. An iteration that
                // consumes nothing ends the phrase, and -1 makes the first test always true.
                int position = -1;
                int character;
                while (position != reader.GetPrimaryCode())
                {
                    position = reader.GetPrimaryCode();
                    character = reader.GetSecondaryCode();
                    // Characters up to 32 are sorted out first. Space and tab read an Lwsp run,
                    // end of input returns or throws, and other control characters fall through to
                    // the atom read below, which stops on them.
                    if (character <= 32)
                    {
                        switch (character)
                        {
                            case 0x20:
                            case 0x09:
                            {
                                MimeTokens.ReadWhile(reader, builder, MimeTokens.CharClass.Lwsp, throwOnEnd, throwOnEmpty, kind == TokenKind.InternationalPhrase);
                                continue;
                            }

                            case -1:
                                if (throwOnEnd)
                                {
                                    MimeTokens.ThrowEndOfStream();
                                }

                                return;
                        }
                    }

                    switch (character)
                    {
                        case 0x22:
                        {
                            MimeTokens.ReadQuotedString(reader, builder, throwOnEnd, throwOnEmpty);
                            continue;
                        }

                        case 0x28:
                        {
                            // Comments inside a phrase are skipped and contribute nothing to
                            // builder.
                            MimeTokens.SkipComment(reader, throwOnEnd);
                            continue;
                        }

                        case 0x2E:
                        {
                            builder.Append((char)reader.GetSecondaryCode());
                            reader.Advance();
                            continue;
                        }
                    }

                    // When the character is none of the handled ones and not an atom character,
                    // this read consumes nothing. It either ends the phrase through the loop test,
                    // or raises a format error first if throwOnEmpty is set.
                    MimeTokens.ReadWhile(reader, builder, MimeTokens.CharClass.Atom, throwOnEnd, throwOnEmpty, kind == TokenKind.InternationalPhrase);
                }

                return;
            case TokenKind.Boundary:
                charClass = MimeTokens.CharClass.Boundary;
                break;
            // Takes every character up to the next semicolon, whatever its class, including spaces
            // and non-ASCII. The semicolon itself is left unconsumed.
            case TokenKind.UnquotedHeaderParameter:
            {
                int start = builder.Length;

                do
                {
                    if (reader.GetSecondaryCode() == 0x3B)
                    {
                        break;
                    }

                    builder.Append((char)reader.GetSecondaryCode());
                } while (reader.Advance());

                // Uses the builder length rather than the reader position to detect an empty
                // value.
                if (throwOnEnd && reader.GetSecondaryCode() < 0)
                {
                    MimeTokens.ThrowEndOfStream();
                }
                else if (throwOnEmpty && (start == builder.Length))
                {
                    MimeTokens.ThrowFormatError();
                }
            }
                return;
            default:
                // Raised for any kind with no reading rule in this switch.
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, StringPool.GetString(-1530332321), kind.ToString()),
                    StringPool.GetString(-1530332289));
        }

        if (charClass != 0)
        {
            MimeTokens.ReadWhile(reader, builder, charClass, throwOnEnd, throwOnEmpty, allowInternational);
        }
    }

    /// <summary>
    /// Parses a leading integer from raw bytes and turns any exception into a false result with
    /// value 0. Characters after the digits are ignored, so a run of digits followed by letters
    /// still succeeds.
    /// </summary>
    public static bool TryReadInt(byte[] bytes, out int value)
    {
        try
        {
            using (DisposableBase reader = new ListRangeEnumerator(bytes))
            {
                MimeTokens.ReadInt(reader, false, out value);
            }

            return true;
        }
        catch
        {
            value = 0;
            return false;
        }
    }

    /// <summary>
    /// Accepts an optional sign followed by decimal digits, accumulating value = value*10 + digit.
    /// For the input -42, the sign sets negative, the digits build 4 and then 42, and the result is
    /// negated to -42.
    /// </summary>
    public static void ReadInt(DisposableBase reader, bool throwOnEnd, out int value)
    {
        int start = reader.GetPrimaryCode();
        bool negative = false;
        value = 0x00;

        int current = reader.GetSecondaryCode();
        if (current != -1)
        {
            // A sign with nothing after it is a format error, whatever throwOnEnd is.
            if (current == 0x2B || current == 0x2D)
            {
                negative = current == 0x2D;
                if (!reader.Advance())
                {
                    MimeTokens.ThrowFormatError();
                }
            }

            // Only '0'–'9' carry Digit, so subtracting 48 always gives 0–9.
            while (MimeTokens.Has(reader.GetSecondaryCode(), MimeTokens.CharClass.Digit))
            {
                value = (value * 10) + (reader.GetSecondaryCode() - 48);
                // Hitting the end after a digit is normal for a number at the end of the input
                // unless throwOnEnd is set.
                if (!reader.Advance())
                {
                    if (!throwOnEnd)
                    {
                        break;
                    }

                    MimeTokens.ThrowEndOfStream();
                }
            }

            // If the position did not move, no sign or digit was consumed, so the input had no
            // number at that point.
            if (start == reader.GetPrimaryCode())
            {
                MimeTokens.ThrowFormatError();
            }
            else if (negative)
            {
                value = -value;
            }
        }
        else if (throwOnEnd)
        {
            MimeTokens.ThrowEndOfStream();
        }
        else
        {
            MimeTokens.ThrowFormatError();
        }
    }

    /// <summary>
    /// Consumes CRLF or a bare LF and returns true. A CR not followed by LF is still consumed but
    /// returns false, as does a CR at the very end.
    /// </summary>
    public static bool ReadNewLine(DisposableBase reader)
    {
        if (reader.GetSecondaryCode() == 0x0D && !reader.Advance())
        {
            return false;
        }

        if (reader.GetSecondaryCode() != 0x0A)
        {
            return false;
        }

        reader.Advance();
        return true;
    }

    /// <summary>
    /// Skips spaces and tabs only. The end-of-input check fires only when the input ran out while
    /// skipping, not when the reader was already at the end on entry.
    /// </summary>
    public static void SkipWhitespace(DisposableBase reader, bool throwOnEnd)
    {
        do
        {
            if (!MimeTokens.IsSpaceOrTab(reader.GetSecondaryCode()))
            {
                return;
            }
        } while (reader.Advance());

        if (throwOnEnd)
        {
            ThrowEndOfStream();
        }
    }

    /// <summary>
    /// Skips one parenthesised comment, including nested ones through recursion. The opening
    /// parenthesis is consumed if present, so callers may call this either on or just after it.
    /// </summary>
    public static void SkipComment(DisposableBase reader, bool throwOnEnd)
    {
        if (reader.GetSecondaryCode() == 0x28)
        {
            reader.Advance();
        }

        while (true)
        {
            int current = reader.GetSecondaryCode();
            switch (current)
            {
                // A comment left open at the end of input always throws, whatever throwOnEnd is.
                case -0x01:
                {
                    MimeTokens.ThrowEndOfStream();
                    continue;
                }

                // A backslash escapes the next character, so an escaped parenthesis neither opens
                // nor closes a comment. Both characters are skipped.
                case 0x5C:
                {
                    reader.Advance();
                    reader.Advance();
                    continue;
                }

                case 0x28:
                {
                    MimeTokens.SkipComment(reader, throwOnEnd);
                    continue;
                }

                // The closing parenthesis is consumed. throwOnEnd only matters if nothing follows
                // it.
                case 0x29:
                {
                    if (!reader.Advance() && throwOnEnd)
                    {
                        MimeTokens.ThrowEndOfStream();
                    }

                    return;
                }
            }

            reader.Advance();
        }
    }

    /// <summary>
    /// Skips any mix of spaces, tabs and comments, stopping at the first other character, which
    /// includes line breaks and every other control character.
    /// </summary>
    public static void SkipCFWS(DisposableBase reader, bool throwOnEnd)
    {
        while (true)
        {
            int current = reader.GetSecondaryCode();
            // Codes up to 9 cover the -1 end marker, tab and the control characters 0–8. Only tab
            // continues the skip.
            if (current <= 0x09)
            {
                if (current != -1)
                {
                    if (current != 0x09)
                    {
                        return;
                    }
                }
                else
                {
                    if (throwOnEnd)
                    {
                        MimeTokens.ThrowEndOfStream();
                    }

                    return;
                }
            }
            else
            {
                switch (current)
                {
                    case 0x20:
                    {
                        break;
                    }

                    case 0x28:
                    {
                        MimeTokens.SkipComment(reader, throwOnEnd);
                        continue;
                    }

                    default:
                        return;
                }
            }

            // Reached only for space or tab. The whole run is skipped at once before the loop
            // looks at the next character.
            MimeTokens.SkipWhitespace(reader, throwOnEnd);
        }
    }

    /// <summary>
    /// Like SkipCFWS, but also steps over CR and LF line breaks, so whitespace spanning folded
    /// lines is skipped. Vertical tab, form feed and other low control characters stop it.
    /// </summary>
    public static void SkipFoldingWhitespace(DisposableBase reader, bool throwOnEnd)
    {
        while (true)
        {
            int current = reader.GetSecondaryCode();
            if (current <= 13)
            {
                if (current == -1)
                {
                    if (throwOnEnd)
                    {
                        MimeTokens.ThrowEndOfStream();
                    }

                    break;
                }

                switch (current)
                {
                    case 0x09:
                    {
                        break;
                    }

                    case 0x0A:
                    {
                        // At LF, ReadNewLine consumes it. At CR it consumes the CR and any LF
                        // after it. Either way the loop re-examines whatever follows.
                        MimeTokens.ReadNewLine(reader);
                        continue;
                    }

                    case 0x0B:
                    case 0x0C:
                    {
                        return;
                    }

                    case 0x0D:
                    {
                        MimeTokens.ReadNewLine(reader);
                        continue;
                    }

                    default:
                        return;
                }
            }
            else
            {
                switch (current)
                {
                    case 0x20:
                    {
                        break;
                    }

                    case 0x28:
                    {
                        MimeTokens.SkipComment(reader, throwOnEnd);
                        continue;
                    }

                    default:
                        return;
                }
            }

            MimeTokens.SkipWhitespace(reader, throwOnEnd);
        }
    }

    /// <summary>
    /// A quoted string starts and ends with a double quote. The content between them, with
    /// backslash escapes removed, goes to builder, and the closing quote is consumed.
    /// </summary>
    public static void ReadQuotedString(DisposableBase
                                       reader,
                           System.Text.StringBuilder
                                       builder,
                           bool
                                       throwOnEnd,
                           bool
                                       throwOnEmpty)
    {
        MimeTokens.ReadDelimited(reader, '"', c => c == '"', builder, throwOnEnd, throwOnEmpty, true);
    }

    /// <summary>
    /// Capacity is set to the worst case and capped there. Every character can double when escaped,
    /// and the two surrounding quotes add 2.
    /// </summary>
    public static string EncodeToken(string text, TokenKind kind, bool quote)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder(text.Length + 2, text.Length * 2 + 2);
        MimeTokens.EncodeToken(text, kind, quote, builder);
        return builder.ToString();
    }

    /// <summary>
    /// Appends text as a token of the given kind, escaping quote and backslash characters and
    /// wrapping the result in double quotes when any character needs it. Passing quote as true
    /// forces the quotes.
    /// </summary>
    public static void EncodeToken(string
                                       text,
                           TokenKind
                                       kind,
                           bool
                                       quote,
                           System.Text.StringBuilder
                                       builder)
    {
        // An empty token cannot be written at all, even quoted, so empty and null input are
        // rejected.
        if (string.IsNullOrEmpty(text))
        {
            throw new ArgumentException(StringPool.GetString(-1530316033), StringPool.GetString(-1530332302));
        }

        // Remembers where this token begins so the opening quote can be inserted in front of it
        // and not in front of earlier builder contents.
        int start = builder.Length;

        MimeTokens.CharClass allowed;
        switch (kind)
        {
            case TokenKind.Atom:
            case TokenKind.Word:
            {
                allowed = MimeTokens.CharClass.Atom;
                break;
            }

            case TokenKind.HeaderParameter:
            {
                allowed = MimeTokens.CharClass.FieldParameter;
                break;
            }

            case TokenKind.DigestToken:
            {
                allowed = MimeTokens.CharClass.DigestToken;
                break;
            }

            case TokenKind.ImapAtom:
            {
                allowed = MimeTokens.CharClass.ImapAtom;
                break;
            }

            case TokenKind.InternationalPhrase:
            case TokenKind.Phrase:
            {
                allowed = MimeTokens.CharClass.Atom;
                break;
            }

            // Header names and encoded-word parameters have no encoding rule and are rejected,
            // like any unknown kind.
            case TokenKind.HeaderName:
            case TokenKind.EncodedWordParameter:
            default:
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, StringPool.GetString(-1530332321), kind.ToString()),
                    StringPool.GetString(-1530332283));
        }

        string value = text;
        int index;
        for (index = 0x00; index < value.Length; index++)
        {
            char c = value[index];

            // Characters in the allowed class are copied as they are. Only characters outside it,
            // and all non-ASCII characters, are examined further.
            if (!MimeTokens.Has(c, allowed))
            {
                switch (c)
                {
                    // Quote and backslash are escaped with a backslash, and an escape only has
                    // meaning inside quotes, so either one forces quoting.
                    case '"':
                    case '\\':
                    {
                        builder.Append((char)0x5C);
                        quote = true;
                        break;
                    }

                    // Spaces and tabs are allowed bare in phrases. Elsewhere they force quoting,
                    // so a Word containing a space is always written quoted, because a space never
                    // carries Atom.
                    case ' ':
                    case '\t':
                    {
                        if (kind != TokenKind.Phrase && kind != TokenKind.InternationalPhrase)
                        {
                            quote = true;
                        }

                        break;
                    }

                    default:
                    {
                        // Control characters are dropped from the output entirely. The continue
                        // skips the Append below.
                        if (MimeTokens.Has(c, MimeTokens.CharClass.Ctl))
                        {
                            continue;
                        }

                        // Any other ASCII character outside the class forces quoting. Non-ASCII
                        // characters do too, except in an InternationalPhrase, where they are
                        // copied bare.
                        if (c < 128 || kind != TokenKind.InternationalPhrase)
                        {
                            quote = true;
                        }
                    }
                        break;
                }
            }

            builder.Append(c);
        }

        if (quote)
        {
            builder.Insert(start, (char)0x22);
            builder.Append((char)0x22);
        }
    }

    /// <summary>
    /// Reads the text between '[' and ']' without the brackets and consumes the ']'. An empty
    /// domain is always a format error.
    /// </summary>
    public static void ReadBracketedDomain(DisposableBase reader, System.Text.StringBuilder builder, bool throwOnEnd)
    {
        MimeTokens.ReadDelimited(reader, '[', c => c == ']', builder, throwOnEnd, true, true);
    }

    /// <summary>
    /// Shared reader for delimited text. It consumes an optional opening character, copies
    /// characters up to the first one accepted by isClose, and removes backslash escapes. With
    /// skipClose set, the closing character is also consumed.
    /// </summary>
    public static void ReadDelimited(DisposableBase
                                       reader,
                           char
                                       open,
                           System.Predicate
                                       <char
                                       > isClose,
                           System.Text.StringBuilder
                                       builder,
                           bool
                                       throwOnEnd,
                           bool
                                       throwOnEmpty,
                           bool
                                       skipClose)
    {
        // When the opening character is present and nothing follows it, the method always throws,
        // whatever throwOnEnd is.
        if (reader.GetSecondaryCode() == open && !reader.Advance())
        {
            MimeTokens.ThrowEndOfStream();
        }

        int start = builder.Length;

        do
        {
            // After a backslash the following character is appended without the close test, so an
            // escaped delimiter stays in the text. For example, a, backslash, quote, b gives a"b.
            if (reader.GetSecondaryCode() == '\\')
            {
                if (!reader.Advance())
                {
                    MimeTokens.ThrowEndOfStream();
                }
            }
            else if (isClose.Invoke((char)reader.GetSecondaryCode()))
            {
                // If the closing character is the last one, advancing past it fails and counts as
                // end of input when throwOnEnd is set. Otherwise the emptiness check decides
                // between an error and returning.
                if ((skipClose && !reader.Advance()) & throwOnEnd)
                {
                    MimeTokens.ThrowEndOfStream();
                }
                else if ((builder.Length - start == 0) & throwOnEmpty)
                {
                    MimeTokens.ThrowFormatError();
                }
                else
                {
                    return;
                }
            }

            builder.Append((char)reader.GetSecondaryCode());
        } while (reader.Advance());

        // Input ended before any closing character was found. Without throwOnEnd, the partial
        // content stays in builder and the method returns normally.
        if (throwOnEnd)
        {
            MimeTokens.ThrowEndOfStream();
        }
    }
}

/// <summary>
/// Holds shared layout state for a sector-based file: sector and mini-sector sizes, start sectors
/// and counts for the allocation tables and directory, directory and mini-stream entry lists, and a
/// mini-stream buffer. Subclasses fill these in.
/// </summary>
internal class CompoundFileBase
{
    protected int sectorSize;
    protected int miniSectorSize;
    protected int fatSectorCount;
    protected System.Collections.ArrayList directoryEntries;
    protected int directoryStart;
    protected int miniFatStart;
    protected System.Collections.ArrayList miniStreamEntries;
    protected System.IO.MemoryStream miniStream;
    protected int miniFatSectorCount;
    protected int difatStart;
    protected int difatSectorCount;
    protected int firstFatSector;
    protected int miniFatCount;
    protected int directoryCount;
    protected int rootEntry;

    public CompoundFileBase()
    {
    }

    protected static readonly byte[] Signature = new byte[] {0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1};

    protected enum EntryType : byte
    {
        Empty = 0x00,
        UserStorage = 0x01,
        UserStream = 0x02,
        LockBytes = 0x03,
        Property = 0x04,
        RootStorage = 0x05
    }

    protected enum NodeColor : byte
    {
        Red = 0,
        Black = 1
    }

    /// <summary>
    /// Negative values are reserved so they can never clash with a real sector index, which is
    /// always 0 or greater.
    /// </summary>
    protected enum SectorMarker
    {
        Free = -1,
        EndOfChain = -2,
        SAT = -3,
        MSAT = -4
    }

    /// <summary>
    /// Integer ceiling division for positive values. For example, CeilDiv(1000, 512) = (1000 + 511)
    /// / 512 = 2.
    /// </summary>
    public static int CeilDiv(int value, int divisor)
    {
        return (value + divisor - 1)/divisor;
    }

    /// <summary>
    /// Bytes needed to fill up to the next whole multiple of divisor. For example,
    /// PaddingToSector(1000, 512) = 2*512 - 1000 = 24, and an exact multiple such as 1024 gives 0.
    /// </summary>
    public static int PaddingToSector(int value, int divisor)
    {
        return CompoundFileBase.CeilDiv(value, divisor)*divisor - value;
    }

    /// <summary>
    /// Mutable record linking a content part to its start sector, sector count and depth. The
    /// fields are public so the owning class can fill them directly.
    /// </summary>
    protected sealed class TreeNode
    {
        public ContentPartBase part;
        public int startSector;
        public int sectorCount;
        public int depth;

        public TreeNode()
        {
        }
    }
}

#pragma warning restore 1591
