/*
 * Holds a ten-byte font classification record and converts it between a 20-character hex string, a
 * hex string built byte by byte, and readable text. PanoseInfo compares and hashes the ten bytes
 * field by field. It maps a record to a generic font family, and it can rewrite a record in three
 * ways: Normalize turns other family types into family-type-2 form, WithDefaults replaces
 * out-of-range or unset bytes, and MergeWith fills unset bytes from another record. Its text
 * formatting reads static name tables indexed by family type, field position and byte value.
 * FontRecord is a mutable holder for a metadata record, a category and three unsigned values,
 * which it writes in a fixed order and describes as text.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using static ResourceStrings;

/// <summary>
/// Immutable value type; every operation that changes a value returns a new instance, and equality,
/// ordering and hashing all use exactly the ten byte fields.
/// </summary>
internal readonly struct PanoseInfo : IEquatable<PanoseInfo>, IComparable<PanoseInfo>
{
    /// <summary>
    /// The ten public fields are hidden from debugger variable windows; their order here is the
    /// order used by both constructors, ToHexString, CompareTo, Format and the table positions 0 to
    /// 9.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly byte FamilyType;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly byte SerifStyle;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly byte Weight;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly byte Proportion;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly byte Contrast;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly byte StrokeVariation;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly byte ArmStyle;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly byte Letterform;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly byte Midline;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly byte XHeight;

    /// <summary>
    /// Fallback record returned by WithDefaults for unknown family types, and the source of
    /// per-field defaults for family type 2; parsing the hex text "020B0503020202020204" gives the
    /// same ten bytes.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PanoseInfo Default = new(2, 11, 5, 3, 2, 2, 2, 2, 2, 4);

    /// <summary>
    /// Property labels indexed by family type (0 to 5) and then field position; rows 0 and 1 hold
    /// only one label, so for positions 1 to 9 of those families GetPropertyName builds a generated
    /// label instead.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly string[][] PropertyNames =
    {
        new[] { ResolveString(1898197801) },
        new[] { ResolveString(1898197801) },
        new[] { ResolveString(1898197801), ResolveString(1898197851), ResolveString(1898419598), ResolveString(1898197829), ResolveString(1898197878),
            ResolveString(1898197861), ResolveString(1898197900), ResolveString(1898197948), ResolveString(1898197933), ResolveString(1898197923) },
        new[] { ResolveString(1898197801), ResolveString(1898197970), ResolveString(1898419598), ResolveString(1898197954), ResolveString(1898198000),
            ResolveString(1898197878), ResolveString(1898197987), ResolveString(1898197010), ResolveString(1898196997), ResolveString(1898197051) },
        new[] { ResolveString(1898197801), ResolveString(1898197034), ResolveString(1898419598), ResolveString(1898197086), ResolveString(1898197878),
            ResolveString(1898197075), ResolveString(1898197119), ResolveString(1898197103), ResolveString(1898197987), ResolveString(1898197148) },
        new[] { ResolveString(1898197801), ResolveString(1898197126), ResolveString(1898419598), ResolveString(1898197954), ResolveString(1898197177),
            ResolveString(1898197208), ResolveString(1898197243), ResolveString(1898197271), ResolveString(1898197299), ResolveString(1898197327) },
    };

    /// <summary>
    /// Shared first column (position 0) of every family row in ValueNames, indexed by the
    /// FamilyType byte itself.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly string[] FamilyKindValues =
    {
        ResolveString(1898197355), ResolveString(1898197405), ResolveString(1898197394), ResolveString(1898197379), ResolveString(1898197412),
        ResolveString(1898197452),
    };

    /// <summary>
    /// Two-entry table used where a position has no named values beyond the first two; bytes 2 and
    /// up fall through to the generated text in GetValueName.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly string[] AnyNoFitValues =
    {
        ResolveString(1898197355),
        ResolveString(1898197405),
    };

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly string[] WeightValues =
    {
        ResolveString(1898197355),
        ResolveString(1898197405),
        ResolveString(1898197503),
        ResolveString(1898426441),
        ResolveString(1898286204),
        ResolveString(1898426454),
        ResolveString(1898426493),
        ResolveString(1898210828),
        ResolveString(1898426403),
        ResolveString(1898286295),
        ResolveString(1898444907),
        ResolveString(1898197480),
    };

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly string[] ContrastValues =
    {
        ResolveString(1898197355),
        ResolveString(1898197405),
        ResolveString(1898334462),
        ResolveString(1898198554),
        ResolveString(1898198537),
        ResolveString(1898198531),
        ResolveString(1898426493),
        ResolveString(1898198572),
        ResolveString(1898198622),
        ResolveString(1898198609),
    };

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly string[] SpacingValues =
    {
        ResolveString(1898197355),
        ResolveString(1898197405),
        ResolveString(1898198593),
        ResolveString(1898198635),
    };

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly string[] AspectRatioValues =
    {
        ResolveString(1898197355),
        ResolveString(1898197405),
        ResolveString(1898198676),
        ResolveString(1898198667),
        ResolveString(1898198700),
        ResolveString(1898198749),
        ResolveString(1898198733),
        ResolveString(1898286837),
        ResolveString(1898210823),
        ResolveString(1898198720),
    };

    /// <summary>
    /// Value labels indexed as [family type][field position][byte value], six families by ten
    /// positions; every inner table starts with the same two strings that GetValueName returns
    /// directly for bytes 0 and 1.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly string[][][] ValueNames =
    {
        new[] { FamilyKindValues, AnyNoFitValues, AnyNoFitValues, AnyNoFitValues, AnyNoFitValues, AnyNoFitValues, AnyNoFitValues, AnyNoFitValues, AnyNoFitValues, AnyNoFitValues },
        new[] { FamilyKindValues, AnyNoFitValues, AnyNoFitValues, AnyNoFitValues, AnyNoFitValues, AnyNoFitValues, AnyNoFitValues, AnyNoFitValues, AnyNoFitValues, AnyNoFitValues },
        new[]
        {
            FamilyKindValues,
            new[]
            {
                ResolveString(1898197355), ResolveString(1898197405), ResolveString(1898198770), ResolveString(1898198757),
                ResolveString(1898198807), ResolveString(1898198785), ResolveString(1898198826), ResolveString(1898286204),
                ResolveString(1898198879), ResolveString(1898198866), ResolveString(1898198908), ResolveString(1898198899),
                ResolveString(1898198941), ResolveString(1898198927), ResolveString(1898198960), ResolveString(1898198949),
            },
            WeightValues,
            new[]
            {
                ResolveString(1898197355), ResolveString(1898197405), ResolveString(1898199003), ResolveString(1898198987),
                ResolveString(1898199032), ResolveString(1898199017), ResolveString(1898286809), ResolveString(1898198040),
                ResolveString(1898198020), ResolveString(1898198635),
            },
            ContrastValues,
            new[]
            {
                ResolveString(1898197355), ResolveString(1898197405), ResolveString(1898198065), ResolveString(1898198108),
                ResolveString(1898198091), ResolveString(1898198126), ResolveString(1898198165), ResolveString(1898198206),
                ResolveString(1898198187), ResolveString(1898198226), ResolveString(1898198265),
            },
            new[]
            {
                ResolveString(1898197355), ResolveString(1898197405), ResolveString(1898198242), ResolveString(1898198273),
                ResolveString(1898198315), ResolveString(1898198344), ResolveString(1898198377), ResolveString(1898198410),
                ResolveString(1898198440), ResolveString(1898198481), ResolveString(1898198517), ResolveString(1898195477),
            },
            new[]
            {
                ResolveString(1898197355), ResolveString(1898197405), ResolveString(1898195509), ResolveString(1898195490),
                ResolveString(1898195528), ResolveString(1898195579), ResolveString(1898195554), ResolveString(1898195599),
                ResolveString(1898195639), ResolveString(1898195619), ResolveString(1898195657), ResolveString(1898195696),
                ResolveString(1898195740), ResolveString(1898195716), ResolveString(1898195762), ResolveString(1898195803),
            },
            new[]
            {
                ResolveString(1898197355), ResolveString(1898197405), ResolveString(1898195776), ResolveString(1898195823),
                ResolveString(1898195862), ResolveString(1898195901), ResolveString(1898195880), ResolveString(1898195931),
                ResolveString(1898195910), ResolveString(1898195949), ResolveString(1898194964), ResolveString(1898194947),
                ResolveString(1898194989), ResolveString(1898195039),
            },
            new[]
            {
                ResolveString(1898197355), ResolveString(1898197405), ResolveString(1898195017), ResolveString(1898195062),
                ResolveString(1898195102), ResolveString(1898195083), ResolveString(1898195127), ResolveString(1898195166),
            },
        },
        new[]
        {
            FamilyKindValues,
            new[]
            {
                ResolveString(1898197355), ResolveString(1898197405), ResolveString(1898195146), ResolveString(1898195193),
                ResolveString(1898195174), ResolveString(1898195221), ResolveString(1898195260), ResolveString(1898195248),
                ResolveString(1898195236), ResolveString(1898195277),
            },
            WeightValues,
            SpacingValues,
            new[] { ResolveString(1898197355), ResolveString(1898197405), ResolveString(1898198020), ResolveString(1898286809), ResolveString(1898286837), ResolveString(1898286869), ResolveString(1898195308) },
            ContrastValues,
            new[]
            {
                ResolveString(1898197355), ResolveString(1898197405), ResolveString(1898195352), ResolveString(1898195329), ResolveString(1898195374),
                ResolveString(1898195412), ResolveString(1898195455), ResolveString(1898195430), ResolveString(1898196494),
                ResolveString(1898196525), ResolveString(1898196560),
            },
            new[]
            {
                ResolveString(1898197355), ResolveString(1898197405), ResolveString(1898196596), ResolveString(1898196632), ResolveString(1898196670),
                ResolveString(1898196700), ResolveString(1898196733), ResolveString(1898196705), ResolveString(1898196743),
                ResolveString(1898196773), ResolveString(1898196806), ResolveString(1898196838), ResolveString(1898196864), ResolveString(1898196898),
            },
            new[]
            {
                ResolveString(1898197355), ResolveString(1898197405), ResolveString(1898196991), ResolveString(1898196965), ResolveString(1898195983),
                ResolveString(1898196023), ResolveString(1898196062), ResolveString(1898196033), ResolveString(1898196074), ResolveString(1898196115),
                ResolveString(1898196151), ResolveString(1898196186), ResolveString(1898196161), ResolveString(1898196196),
            },
            new[]
            {
                ResolveString(1898197355), ResolveString(1898197405), ResolveString(1898198554), ResolveString(1898198537), ResolveString(1898426493),
                ResolveString(1898198622), ResolveString(1898198609),
            },
        },
        new[]
        {
            FamilyKindValues,
            new[]
            {
                ResolveString(1898197355), ResolveString(1898197405), ResolveString(1898196237), ResolveString(1898196286), ResolveString(1898196258),
                ResolveString(1898196294), ResolveString(1898196328), ResolveString(1898196383), ResolveString(1898196365), ResolveString(1898196409),
                ResolveString(1898196394), ResolveString(1898196428), ResolveString(1898196418),
            },
            WeightValues,
            new[]
            {
                ResolveString(1898197355), ResolveString(1898197405), ResolveString(1898196464), ResolveString(1898198020), ResolveString(1898286809),
                ResolveString(1898286837), ResolveString(1898199017), ResolveString(1898198040), ResolveString(1898193438), ResolveString(1898198635),
            },
            new[]
            {
                ResolveString(1898197355), ResolveString(1898197405), ResolveString(1898334462), ResolveString(1898198554),
                ResolveString(1898198537), ResolveString(1898198531), ResolveString(1898426493), ResolveString(1898198572),
                ResolveString(1898198622), ResolveString(1898198609), ResolveString(1898193419), ResolveString(1898193456),
                ResolveString(1898193496), ResolveString(1898193478),
            },
            new[]
            {
                ResolveString(1898197355), ResolveString(1898197405), ResolveString(1898198770), ResolveString(1898198757),
                ResolveString(1898198807), ResolveString(1898198785), ResolveString(1898198826), ResolveString(1898286204),
                ResolveString(1898198879), ResolveString(1898198866), ResolveString(1898198908), ResolveString(1898198899),
                ResolveString(1898198941), ResolveString(1898198927), ResolveString(1898198960), ResolveString(1898198949),
                ResolveString(1898193531),
            },
            new[]
            {
                ResolveString(1898197355), ResolveString(1898197405), ResolveString(1898193512), ResolveString(1898193545),
                ResolveString(1898193591), ResolveString(1898193628), ResolveString(1898193615), ResolveString(1898193657),
            },
            new[]
            {
                ResolveString(1898197355), ResolveString(1898197405), ResolveString(1898334462), ResolveString(1898193634), ResolveString(1898193687),
                ResolveString(1898193669), ResolveString(1898193701), ResolveString(1898193754), ResolveString(1898193743),
            },
            new[]
            {
                ResolveString(1898197355), ResolveString(1898197405), ResolveString(1898193790), ResolveString(1898198826), ResolveString(1898193773),
                ResolveString(1898193812), ResolveString(1898193845), ResolveString(1898193884), ResolveString(1898193871),
                ResolveString(1898193915), ResolveString(1898193889), ResolveString(1898192896), ResolveString(1898192943), ResolveString(1898192983),
                ResolveString(1898192965), ResolveString(1898193015),
            },
            new[]
            {
                ResolveString(1898197355), ResolveString(1898197405), ResolveString(1898193052), ResolveString(1898193030),
                ResolveString(1898193078), ResolveString(1898193058),
            },
        },
        new[]
        {
            FamilyKindValues,
            new[]
            {
                ResolveString(1898197355), ResolveString(1898197405), ResolveString(1898193107), ResolveString(1898193090), ResolveString(1898193137),
                ResolveString(1898193126), ResolveString(1898193175), ResolveString(1898193163), ResolveString(1898193208),
                ResolveString(1898193199), ResolveString(1898193246), ResolveString(1898193234), ResolveString(1898193222),
            },
            AnyNoFitValues,
            SpacingValues,
            AnyNoFitValues,
            AspectRatioValues,
            AspectRatioValues,
            AspectRatioValues,
            AspectRatioValues,
            AspectRatioValues,
        },
    };

    /// <summary>
    /// Static initializers run in textual order, so this and ValueNameWidths must stay below the
    /// tables they read; each entry is the longest property label for that position across families
    /// 0 to 5, which pretty formatting uses as a column width.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly int[] PropertyNameWidths =
        Enumerable.Range(0, 10).Select(i => Enumerable.Range(0, 6).Max(g => GetPropertyName((byte)g, i).Length)).ToArray();

    /// <summary>
    /// Longest value label per position across all six families, so a pretty-formatted column lines
    /// up whatever family the record belongs to.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly int[] ValueNameWidths =
        Enumerable.Range(0, 10).Select(i => Enumerable.Range(0, 6).Max(g => ValueNames[g][i].Max(r => r.Length)))
            .ToArray();

    /// <summary>
    /// Arguments are taken in field order, a being FamilyType and j being XHeight, with no range
    /// checks, so any byte is accepted.
    /// </summary>
    public PanoseInfo(byte a, byte b, byte c, byte d, byte e, byte f, byte g, byte h, byte i, byte j)
    {
        FamilyType = a;
        SerifStyle = b;
        Weight = c;
        Proportion = d;
        Contrast = e;
        StrokeVariation = f;
        ArmStyle = g;
        Letterform = h;
        Midline = i;
        XHeight = j;
    }

    /// <summary>
    /// Reads two hex digits per field from offsets 0, 2, ..., 18, so s needs at least 20
    /// characters; a shorter string fails on indexing, and a non-hex character throws
    /// ArgumentOutOfRangeException from HexDigitValue.
    /// </summary>
    public PanoseInfo(string s)
    {
        FamilyType = ParseHexByte(s, 0);
        SerifStyle = ParseHexByte(s, 2);
        Weight = ParseHexByte(s, 4);
        Proportion = ParseHexByte(s, 6);
        Contrast = ParseHexByte(s, 8);
        StrokeVariation = ParseHexByte(s, 10);
        ArmStyle = ParseHexByte(s, 12);
        Letterform = ParseHexByte(s, 14);
        Midline = ParseHexByte(s, 16);
        XHeight = ParseHexByte(s, 18);
    }

    /// <summary>
    /// Only family types 2, 3 and 4 map to a named family; every other byte, including 0 and 1,
    /// gives Unknown.
    /// </summary>
    public FontFamily3 GetFontFamily()
    {
        switch (FamilyType)
        {
            case 2:
            {
                // Proportion 9 is tested first, so a family-2 record with it is Monospace whatever
                // its SerifStyle is.
                if (Proportion == 9)
                    return FontFamily3.Monospace;

                // SerifStyle values 0 to 10 give Serif and 11 and up give SansSerif; for example,
                // SerifStyle 11 from the Default record gives SansSerif.
                if (SerifStyle < 11)
                    return FontFamily3.Serif;

                return FontFamily3.SansSerif;
            }
            case 3:
                return FontFamily3.Cursive;
            case 4:
                return FontFamily3.Fantasy;
            default:
                return FontFamily3.Unknown;
        }
    }

    /// <summary>
    /// The tests run in a different order from GetFontFamily: Proportion 9 wins even for family
    /// types 3 and 4, and the last two tests apply to any family type, not just 2.
    /// </summary>
    public string DescribeFamily()
    {
        if (Proportion == 9)
            return ResolveString(1898193262);

        if (FamilyType == 3)
            return ResolveString(1898193251);

        if (FamilyType == 4)
            return ResolveString(1898193296);

        if (FamilyType == 2 && SerifStyle >= 11)
            return ResolveString(1898193281);

        // Reached by family type 2 with SerifStyle below 11, and by every other family type except
        // 3 and 4; SerifStyle 0 or 1 picks one string, anything else the final one.
        if (SerifStyle <= 1)
            return ResolveString(1898335682);

        return ResolveString(1898335767);
    }

    /// <summary>
    /// Looks only at Proportion and ignores FamilyType, so a record of any family with Proportion 9
    /// gets the first string.
    /// </summary>
    public string GetSpacingName()
    {
        if (Proportion == 9)
            return ResolveString(1898193333);

        return ResolveString(1898193321);
    }

    public string ToHexString()
    {
        // The builder comes from a shared pool and goes back through ReturnToString, so it must
        // not be used after that call.
        StringBuilder sb = StringBuilderPool.Rent(16);

        // Bytes are appended in field order, matching the offsets the string constructor reads.
        ByteAppender.AppendHex(sb, FamilyType);
        ByteAppender.AppendHex(sb, SerifStyle);
        ByteAppender.AppendHex(sb, Weight);
        ByteAppender.AppendHex(sb, Proportion);
        ByteAppender.AppendHex(sb, Contrast);
        ByteAppender.AppendHex(sb, StrokeVariation);
        ByteAppender.AppendHex(sb, ArmStyle);
        ByteAppender.AppendHex(sb, Letterform);
        ByteAppender.AppendHex(sb, Midline);
        ByteAppender.AppendHex(sb, XHeight);

        return StringBuilderPool.ReturnToString(sb);
    }

    /// <summary>
    /// Orders records lexicographically in field order; each difference of two bytes lies between
    /// -255 and 255, so the subtraction cannot overflow, and the sign alone carries the result.
    /// </summary>
    public int CompareTo(PanoseInfo other)
    {
        int num = FamilyType - other.FamilyType;
        if (num != 0)
            return num;

        int num2 = SerifStyle - other.SerifStyle;
        if (num2 != 0)
            return num2;

        int num3 = Weight - other.Weight;
        if (num3 != 0)
            return num3;

        int num4 = Proportion - other.Proportion;
        if (num4 != 0)
            return num4;

        int num5 = Contrast - other.Contrast;
        if (num5 != 0)
            return num5;

        int num6 = StrokeVariation - other.StrokeVariation;
        if (num6 != 0)
            return num6;

        int num7 = ArmStyle - other.ArmStyle;
        if (num7 != 0)
            return num7;

        int num8 = Letterform - other.Letterform;
        if (num8 != 0)
            return num8;

        int num9 = Midline - other.Midline;
        if (num9 != 0)
            return num9;

        return XHeight - other.XHeight;
    }

    /// <summary>
    /// Rewrites records of family types 3, 4 and 5 into family-type-2 form by moving or remapping
    /// selected fields and setting the rest to 1; family-type-2 records are returned unchanged.
    /// </summary>
    internal PanoseInfo Normalize()
    {
        // For unknown family types, the default arm keeps each field only as far as Clamp with
        // limit 1 allows: 0 stays 0 and every value of 1 or more becomes 1.
        return FamilyType switch
        {
            2 => this,
            3 => new PanoseInfo(
                2,
                1,
                Weight,
                MapScriptProportion(Proportion, Contrast),
                StrokeVariation,
                1,
                1,
                1,
                1,
                1),
            4 => new PanoseInfo(
                2,
                Clamp(StrokeVariation, 14),
                Weight,
                MapDecorativeProportion(Proportion),
                Clamp(Contrast, 9),
                1,
                1,
                1,
                1,
                1),
            5 => new PanoseInfo(
                2,
                1,
                1,
                Proportion switch
                {
                    2 => MapSymbolProportion(StrokeVariation, ArmStyle, Letterform, Midline, XHeight),
                    3 => (byte)9,
                    _ => Clamp(Proportion, 3),
                },
                1,
                1,
                1,
                1,
                1,
                1),
            _ => new PanoseInfo(
                2,
                Clamp(SerifStyle, 1),
                Clamp(Weight, 1),
                Clamp(Proportion, 1),
                Clamp(Contrast, 1),
                Clamp(StrokeVariation, 1),
                Clamp(ArmStyle, 1),
                Clamp(Letterform, 1),
                Clamp(Midline, 1),
                Clamp(XHeight, 1)),
        };
    }

    /// <summary>
    /// Keeps each field that lies in 2 up to its limit, and replaces values of 0, 1 or above the
    /// limit with a fixed default for that family type; any other family type returns Default
    /// whole.
    /// </summary>
    internal PanoseInfo WithDefaults()
    {
        // In the family-type-5 arm, Weight and Contrast have limit 1 and default 0, so they always
        // come out as 0, because Clamp with limit 1 never yields more than 1.
        return FamilyType switch
        {
            2 => new PanoseInfo(
                2,
                ClampOrDefault(SerifStyle, 15, Default.SerifStyle),
                ClampOrDefault(Weight, 11, Default.Weight),
                ClampOrDefault(Proportion, 9, Default.Proportion),
                ClampOrDefault(Contrast, 9, Default.Contrast),
                ClampOrDefault(StrokeVariation, 10, Default.StrokeVariation),
                ClampOrDefault(ArmStyle, 11, Default.ArmStyle),
                ClampOrDefault(Letterform, 15, Default.Letterform),
                ClampOrDefault(Midline, 13, Default.Midline),
                ClampOrDefault(XHeight, 7, Default.XHeight)),
            3 => new PanoseInfo(
                3,
                ClampOrDefault(SerifStyle, 9, 6),
                ClampOrDefault(Weight, 11, 5),
                ClampOrDefault(Proportion, 3, 2),
                ClampOrDefault(Contrast, 6, 4),
                ClampOrDefault(StrokeVariation, 9, 2),
                ClampOrDefault(ArmStyle, 10, 2),
                ClampOrDefault(Letterform, 13, 2),
                ClampOrDefault(Midline, 13, 2),
                ClampOrDefault(XHeight, 6, 4)),
            4 => new PanoseInfo(
                4,
                ClampOrDefault(SerifStyle, 12, 2),
                ClampOrDefault(Weight, 11, 5),
                ClampOrDefault(Proportion, 9, 5),
                ClampOrDefault(Contrast, 13, 2),
                ClampOrDefault(StrokeVariation, 16, 11),
                ClampOrDefault(ArmStyle, 7, 2),
                ClampOrDefault(Letterform, 8, 2),
                ClampOrDefault(Midline, 15, 2),
                ClampOrDefault(XHeight, 5, 2)),
            5 => new PanoseInfo(
                5,
                ClampOrDefault(SerifStyle, 12, 10),
                ClampOrDefault(Weight, 1, 0),
                ClampOrDefault(Proportion, 3, 2),
                ClampOrDefault(Contrast, 1, 0),
                ClampOrDefault(StrokeVariation, 9, 7),
                ClampOrDefault(ArmStyle, 9, 7),
                ClampOrDefault(Letterform, 9, 7),
                ClampOrDefault(Midline, 9, 7),
                ClampOrDefault(XHeight, 9, 7)),
            _ => Default,
        };
    }

    /// <summary>
    /// Records of different family types are not merged and this record is returned as is;
    /// otherwise each field keeps its own value unless MergeValue decides to take the other
    /// record's.
    /// </summary>
    internal PanoseInfo MergeWith(PanoseInfo other)
    {
        if (FamilyType != other.FamilyType)
            return this;

        return new PanoseInfo(
            FamilyType,
            MergeValue(SerifStyle, other.SerifStyle),
            MergeValue(Weight, other.Weight),
            MergeValue(Proportion, other.Proportion),
            MergeValue(Contrast, other.Contrast),
            MergeValue(StrokeVariation, other.StrokeVariation),
            MergeValue(ArmStyle, other.ArmStyle),
            MergeValue(Letterform, other.Letterform),
            MergeValue(Midline, other.Midline),
            MergeValue(XHeight, other.XHeight));
    }

    /// <summary>
    /// Called by Normalize with Proportion and Contrast; p above 3 counts as 1, p equal to 3 gives
    /// 9, and p equal to 0 or 1 is returned unchanged.
    /// </summary>
    private static byte MapScriptProportion(byte p, byte s)
    {
        switch (p = Clamp(p, 3))
        {
            case 2:
            {
                // s above 6 becomes 1 and then passes through, as do 0, 1 and 5; for example, s =
                // 3 gives 6 and s = 8 gives 1.
                switch (s = Clamp(s, 6))
                {
                    case 2:
                        return 8;
                    case 3:
                        return 6;
                    case 4:
                        return 1;
                    case 6:
                        return 7;
                    default:
                        return s;
                }
            }
            case 3: return 9;
            default: return p;
        }
    }

    /// <summary>
    /// Remaps Proportion for family type 4 after clamping to 9; 0, 1, 7 and 9 pass through, and a
    /// value above 9 becomes 1.
    /// </summary>
    private static byte MapDecorativeProportion(byte s)
    {
        switch (s = Clamp(s, 9))
        {
            case 2: return 1;
            case 3: return 8;
            case 4: return 6;
            case 5: return 1;
            case 6: return 5;
            case 8: return 1;
            default: return s;
        }
    }

    /// <summary>
    /// Each of the five bytes is first clamped to 9, so a value above 9 becomes 1 and is not
    /// counted; only values 3 to 9 add to the sum and count.
    /// </summary>
    private static byte MapSymbolProportion(byte st, byte w, byte se, byte wi, byte d)
    {
        // The sum is at most 5 × 9 = 45, so a ushort cannot overflow.
        ushort num = 0;
        byte b = 0;
        if ((st = Clamp(st, 9)) > 2)
        {
            num += st;
            b++;
        }

        if ((w = Clamp(w, 9)) > 2)
        {
            num += w;
            b++;
        }

        if ((se = Clamp(se, 9)) > 2)
        {
            num += se;
            b++;
        }

        if ((wi = Clamp(wi, 9)) > 2)
        {
            num += wi;
            b++;
        }

        if ((d = Clamp(d, 9)) > 2)
        {
            num += d;
            b++;
        }

        // At least four qualifying bytes give an integer average mapped through the table; for
        // example, 5, 5, 6, 6 and 2 sum to 22 over 4 bytes, which averages to 5 and returns 7.
        if (b >= 4)
        {
            num = (ushort)(num / b);
            switch ((byte)num)
            {
                case 5: return 7;
                case 6: return 5;
                case 8: return 6;
                case 9: return 8;
                default: return 1;
            }
        }

        // With fewer than four qualifying bytes, the result is 0 only when all five clamped bytes
        // are 0, and 1 otherwise.
        if (st == 0 && w == 0 && se == 0 && wi == 0 && d == 0)
            return 0;

        return 1;
    }

    /// <summary>
    /// A value above the limit becomes 1, not the limit; for example, Clamp(12, 9) is 1 while
    /// Clamp(9, 9) is 9.
    /// </summary>
    private static byte Clamp(byte v, byte l)
    {
        if (v > l)
            return 1;

        return v;
    }

    /// <summary>
    /// Treats 0, 1 and out-of-range values alike as unset; for example, ClampOrDefault(0, 15, 11)
    /// and ClampOrDefault(20, 15, 11) both return 11, while ClampOrDefault(7, 15, 11) returns 7.
    /// </summary>
    private static byte ClampOrDefault(byte v, byte l, byte def)
    {
        v = Clamp(v, l);
        if (v <= 1)
            return def;

        return v;
    }

    /// <summary>
    /// Values of 0 or 1 count as unset; this record's value wins when set or when the other is also
    /// unset, so 0 merged with 5 gives 5, 1 merged with 0 stays 1, and 3 merged with 7 stays 3.
    /// </summary>
    private static byte MergeValue(byte v, byte o)
    {
        if (v > 1 || o <= 1)
            return v;

        return o;
    }

    /// <summary>
    /// Boxed values of other types, and null, are never equal.
    /// </summary>
    public override bool Equals(object? value)
    {
        if (value is PanoseInfo b)
            return Equals(b);
        return false;
    }

    public bool Equals(PanoseInfo v)
    {
        return FamilyType == v.FamilyType && SerifStyle == v.SerifStyle && Weight == v.Weight &&
               Proportion == v.Proportion && Contrast == v.Contrast && StrokeVariation == v.StrokeVariation &&
               ArmStyle == v.ArmStyle && Letterform == v.Letterform && Midline == v.Midline &&
               XHeight == v.XHeight;
    }

    public override int GetHashCode()
    {
        // The ten bytes are packed into three ints, the first two bytes shifted together and the
        // rest four to an int, then combined through the hash helper; only fields compared by
        // Equals feed the hash, so equal records hash alike.
        return HashHelper2.Finish(HashHelper2.Mix(HashHelper2.Mix(FamilyType << 8 | SerifStyle) +
                               (Weight << 24 | Proportion << 16 | Contrast << 8 | StrokeVariation)) +
                        (ArmStyle << 24 | Letterform << 16 | Midline << 8 | XHeight));
    }

    public override string ToString()
    {
        // Plain text form: property labels included, no padding.
        return this.Format(asc: true, pretty: false);
    }

    /// <summary>
    /// Builds ten entries in field order and joins them with a separator; every lookup uses
    /// FamilyType as the family index, so a record with an unknown family type falls back to
    /// generated labels and shows each byte as a number.
    /// </summary>
    public string Format(bool asc, bool pretty)
    {
        return string.Join(ResolveString(1898299205), new string[10]
        {
            FormatEntry(FamilyType, 0, FamilyType, asc, pretty),
            FormatEntry(FamilyType, 1, SerifStyle, asc, pretty), FormatEntry(FamilyType, 2, Weight, asc, pretty),
            FormatEntry(FamilyType, 3, Proportion, asc, pretty), FormatEntry(FamilyType, 4, Contrast, asc, pretty),
            FormatEntry(FamilyType, 5, StrokeVariation, asc, pretty), FormatEntry(FamilyType, 6, ArmStyle, asc, pretty),
            FormatEntry(FamilyType, 7, Letterform, asc, pretty), FormatEntry(FamilyType, 8, Midline, asc, pretty),
            FormatEntry(FamilyType, 9, XHeight, asc, pretty),
        });
    }

    /// <summary>
    /// A family type outside 0 to 5, or a position beyond the row (positions 1 to 9 for families 0
    /// and 1), gets a label built from the one-based position.
    /// </summary>
    private static string GetPropertyName(byte g, int i)
    {
        if (g >= 0 && g < PropertyNames.Length)
        {
            string[] array = PropertyNames[g];
            if (i >= 0 && i < array.Length)
                return array[i];
        }

        return ResolveString(1898193368) + (i + 1) + ResolveString(1898437031);
    }

    private static string GetValueName(byte g, int i, byte v)
    {
        // Bytes 0 and 1 get the same two strings in every family and position, so these checks
        // bypass the tables.
        if (v == 0)
            return ResolveString(1898197355);

        if (v == 1)
            return ResolveString(1898197405);

        // A byte past the end of its inner table, or a family type above 5, falls through to the
        // numeric text below.
        if (g >= 0 && g < ValueNames.Length)
        {
            string[][] array = ValueNames[g];
            if (i >= 0 && i < array.Length)
            {
                string[] array2 = array[i];
                if (v >= 0 && v < array2.Length)
                    return array2[v];
            }
        }

        return ResolveString(1898437039) + v + ResolveString(1898437031);
    }

    private static string FormatEntry(byte g, int i, byte v, bool asc, bool pretty)
    {
        string text = GetValueName(g, i, v);
        // The width comes from the widest value label for this position across families 0 to 5, so
        // columns line up across records of different families.
        if (pretty)
            text = text.PadRight(ValueNameWidths[i]);

        // The byte also appears as a number between two strings and is left-padded to four
        // characters when pretty is set.
        string text2 = ResolveString(1898437039) + v + ResolveString(1898437031);
        if (pretty)
            text2 = text2.PadLeft(4);

        // With asc set, the entry is property label, a separator, the value label, another
        // separator and the number; without it, the property label is left out.
        if (asc)
        {
            string text3 = GetPropertyName(g, i);
            if (pretty)
                text3 = text3.PadLeft(PropertyNameWidths[i]);
            return text3 + ResolveString(1898346185) + text + ResolveString(1898437289) + text2;
        }

        return text + ResolveString(1898437289) + text2;
    }

    private static byte ParseHexByte(string s, int i)
    {
        // High digit first; for example, "0B" gives 0 × 16 + 11 = 11.
        return (byte)(HexDigitValue(s[i]) * 16 + HexDigitValue(s[i + 1]));
    }

    private static int HexDigitValue(char c)
    {
        // Accepts digits and both letter cases; for example, 'B' is 66 − 65 + 10 = 11 and 'b' is
        // 98 − 97 + 10 = 11.
        if (c >= '0' && c <= '9')
            return c - 48;
        if (c >= 'a' && c <= 'f')
            return c - 97 + 10;
        if (c >= 'A' && c <= 'F')
            return c - 65 + 10;
        throw new ArgumentOutOfRangeException();
    }
}

/// <summary>
/// Mutable record whose fields are changed only through the get and set pairs and written in
/// declaration order by Write.
/// </summary>
[Layout(Size = 124)]
internal sealed class FontRecord : StructureBase
{
    /// <summary>
    /// The constructor sets this to a new MetadataRecord, so GetData does not return null unless
    /// SetData is given null.
    /// </summary>
    private MetadataRecord data;

    private FontCategory category;

    private uint firstValue;

    private uint secondValue;

    private uint thirdValue;

    public FontRecord()
    {
        SetData(new MetadataRecord());
    }

    public MetadataRecord GetData()
    {
        return data;
    }

    public void SetData(MetadataRecord value)
    {
        data = value;
    }

    public FontCategory GetCategory()
    {
        return category;
    }

    public void SetCategory(FontCategory value)
    {
        category = value;
    }

    public uint GetFirstValue()
    {
        return firstValue;
    }

    public void SetFirstValue(uint value)
    {
        firstValue = value;
    }

    public uint GetSecondValue()
    {
        return secondValue;
    }

    public void SetSecondValue(uint value)
    {
        secondValue = value;
    }

    public uint GetThirdValue()
    {
        return thirdValue;
    }

    public void SetThirdValue(uint value)
    {
        thirdValue = value;
    }

    /// <summary>
    /// Writes the data item first, then the category as a four-byte unsigned value, then the three
    /// values; BinaryWriter writes each uint as four little-endian bytes, and anything reading
    /// these bytes relies on this order.
    /// </summary>
    public override void Write(BinaryWriter writer)
    {
        BinaryWriterExtensions.WriteItem(writer, GetData());
        writer.Write((uint)GetCategory());
        writer.Write(GetFirstValue());
        writer.Write(GetSecondValue());
        writer.Write(GetThirdValue());
    }

    /// <summary>
    /// Appends the base description first, then a label line followed by the data record's own
    /// description, then one labelled line each for the category and the three values.
    /// </summary>
    public override void Describe(StringBuilder sb)
    {
        base.Describe(sb);
        sb.AppendLine(ResolveString(1898318017)).Append(GetData().Describe());
        sb.AppendLine(ResolveString(1898318057) + GetCategory());
        sb.AppendLine(ResolveString(1898318105) + GetFirstValue());
        sb.AppendLine(ResolveString(1898318086) + GetSecondValue());
        sb.AppendLine(ResolveString(1898318131) + GetThirdValue());
    }
}
