/*
 * Builds style descriptors from resource strings, encodes digit strings as Interleaved 2 of 5
 * bar/space sequences, and classifies every UTF-16 code unit to decide character width and which
 * font slot renders it. The PDF side wraps a dictionary that holds a pattern type and a matrix,
 * and can resolve or transform it into a fresh wrapper through CreateFromDictionary. It also
 * checks ExtGState resource entries, returning null or an error message for each one. A byte codec
 * reverses the byte order of 32-bit words.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

/// <summary>
/// The shared descriptors are static readonly fields, each built once by Create when the type
/// initializes; Create and ValidateFields are protected for use by derived catalogs.
/// </summary>
internal abstract class DescriptorCatalog
{
    /// <summary>
    /// Arguments follow Create's parameter order (name, alias, basedOn, linked, next, description,
    /// category, flags); null and string.Empty pass through unchanged to StyleDescriptor2.
    /// </summary>
    public static readonly StyleDescriptor2 PrimaryDescriptor = Create(ResourceStrings.GetString(-1865084531), null, ResourceStrings.GetString(-1865388603), null, ResourceStrings.GetString(-1865388591), string.Empty,
        ResourceStrings.GetString(-1865001999), DescriptorFlags.Default);

    public static readonly StyleDescriptor2 SecondaryDescriptor = Create(ResourceStrings.GetString(-1865389553), ResourceStrings.GetString(-1865388751), ResourceStrings.GetString(-1865392103), null, ResourceStrings.GetString(-1865389553), string.Empty,
        ResourceStrings.GetString(-1865084422), DescriptorFlags.InternalOnly);

    public static readonly StyleDescriptor2 TertiaryDescriptor = Create(ResourceStrings.GetString(-1865084440), ResourceStrings.GetString(-1865389648), ResourceStrings.GetString(-1865215606), ResourceStrings.GetString(-1865389569), ResourceStrings.GetString(-1865215585), ResourceStrings.GetString(-1865215576),
        ResourceStrings.GetString(-1864993620), DescriptorFlags.Default);

    public static readonly StyleDescriptor2 QuaternaryDescriptor = Create(ResourceStrings.GetString(-1865084465), null, null, ResourceStrings.GetString(-1865084865), null, null,
        ResourceStrings.GetString(-1865084823), DescriptorFlags.Default);

    public static readonly StyleDescriptor2 FallbackDescriptor = Create(ResourceStrings.GetString(-1865084849), ResourceStrings.GetString(-1865388680), null, null, null, null, null, DescriptorFlags.None);

    /// <summary>
    /// Compiled only into DEBUG builds; elsewhere the calls and their argument expressions are
    /// removed. It reads every public static StyleDescriptor2 field declared directly on the given
    /// type, which forces their initializers to run while debugging.
    /// </summary>
    [Conditional("DEBUG")]
    protected static void ValidateFields(Type type)
    {
        foreach (var field in type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.DeclaredOnly))
        {
            if (field.FieldType == typeof(StyleDescriptor2))
            {
                _ = (StyleDescriptor2)field.GetValue(null);
            }
        }
    }

    /// <summary>
    /// Forwards the eight values to the StyleDescriptor2 constructor in the same order.
    /// </summary>
    protected static StyleDescriptor2 Create(
        string name,
        string alias,
        string basedOn,
        string linked,
        string next,
        string description,
        string category,
        DescriptorFlags flags)
    {
        return new(
            name,
            alias,
            basedOn,
            linked,
            next,
            description,
            category,
            flags);
    }
}

/// <summary>
/// Produces the element string for an Interleaved 2 of 5 barcode through ValidatedText's BuildName
/// override: a start sequence, one interleaved block per digit pair, and a stop sequence, all taken
/// from resource strings.
/// </summary>
internal sealed class Interleaved2of5Encoder : ValidatedText, IBarcodeEncoder
{
    private readonly BarcodeFormat2 format;
    /// <summary>
    /// One width pattern per digit, indexed 0 through 9; Encode compares each pattern character
    /// with 'N' to choose between two element strings.
    /// </summary>
    private readonly string[] digitPatterns =
    [
        ResourceStrings.GetString(-1865233614),
        ResourceStrings.GetString(-1865233626),
        ResourceStrings.GetString(-1865233622),
        ResourceStrings.GetString(-1865233634),
        ResourceStrings.GetString(-1865233662),
        ResourceStrings.GetString(-1865233546),
        ResourceStrings.GetString(-1865233542),
        ResourceStrings.GetString(-1865233554),
        ResourceStrings.GetString(-1865233582),
        ResourceStrings.GetString(-1865233594)
    ];

    public Interleaved2of5Encoder(string value, BarcodeFormat2 barcodeFormat)
    {
        format = barcodeFormat;
        Value = value;
    }

    protected override string BuildName() => Encode();

    private string Encode()
    {
        // Mod10 expects an odd number of digits because the appended check digit makes the total
        // even; the plain format expects an even count. E.g. "123" passes for Mod10 but reaches
        // Fail in the plain format.
        if (Value.Length % 2 != (format == BarcodeFormat2.Interleaved2of5_Mod10 ? 1 : 0))
            Fail(ResourceStrings.GetString(-1865233470));

        if (!IsValid(Value))
            Fail(ResourceStrings.GetString(-1865233873));

        var result = ResourceStrings.GetString(-1865233432);

        // With Mod10, "123" becomes "1236" (see ComputeCheckDigit), and the loop then takes the
        // digits two at a time.
        var digits = format == BarcodeFormat2.Interleaved2of5_Mod10
            ? Value + ComputeCheckDigit().ToString()
            : Value;

        for (var i = 0; i < digits.Length; i += 2)
        {
            var isBar = true;
            // The first digit of each pair sets the bar widths and the second sets the space
            // widths; char.GetNumericValue returns a double, which is cast to the array index.
            var barPattern = digitPatterns[(int) char.GetNumericValue(digits, i)];
            var spacePattern = digitPatterns[(int) char.GetNumericValue(digits, i + 1)];
            var interleaved = string.Empty;

            // Takes one character from each pattern in turn, bar first. The loop runs for the
            // length of the bar pattern, so a shorter space pattern would throw on indexing.
            while (barPattern.Length > 0)
            {
                interleaved += barPattern[0].ToString() + spacePattern[0].ToString();
                barPattern = barPattern.Substring(1);
                spacePattern = spacePattern.Substring(1);
            }

            // isBar restarts as true for each pair and flips after every element, so even
            // positions of interleaved use the bar strings and odd positions use the space
            // strings.
            foreach (var element in interleaved)
            {
                if (isBar)
                {
                    result += element == 'N'
                        ? ResourceStrings.GetString(-1865220809)
                        : ResourceStrings.GetString(-1865220975);
                }
                else
                {
                    result += element == 'N'
                        ? ResourceStrings.GetString(-1865221961)
                        : ResourceStrings.GetString(-1865220398);
                }

                isBar = !isBar;
            }
        }

        result += ResourceStrings.GetString(-1865233443);

        return result;
    }

    /// <summary>
    /// Weights the digits 3, 1, 3, ... starting from the rightmost and returns what lifts the sum
    /// to a multiple of ten. For "123": 3×3 + 2×1 + 1×3 = 14, so (10 - 4) % 10 = 6; a sum already
    /// ending in 0 yields 0 through the outer modulo.
    /// </summary>
    private int ComputeCheckDigit()
    {
        var sum = 0;
        var oddDigit = true;

        for (var i = Value.Length - 1; i >= 0; i--)
        {
            // Subtracting 48 turns an ASCII digit character into its numeric value.
            sum += (Value[i] - 48) * (oddDigit
                ? 3
                : 1);

            oddDigit = !oddDigit;
        }

        return (10 - sum % 10) % 10;
    }
}

/// <summary>
/// Maps every UTF-16 code unit to a CharacterClass in a table filled once by the static
/// constructor; callers combine the class with east-Asian hints to decide width and font slot.
/// </summary>
internal static class CharacterWidthTable
{
    /// <summary>
    /// 65536 entries, so any char value indexes the table directly and can never be out of range.
    /// </summary>
    private static readonly CharacterClass[] classes = new CharacterClass[65536];

    /// <summary>
    /// Calls run in order and later ones overwrite earlier ones, so each SetOverride must follow
    /// the SetRange it refines; e.g. 0x00A1 is first set to HighANSI by the 0x00A0-0x00FF range and
    /// then to PossiblyHighANSI.
    /// </summary>
    static CharacterWidthTable()
    {
        SetRange(0x0000, 0x007F, CharacterClass.ASCII);
        SetRange(0x00A0, 0x00FF, CharacterClass.HighANSI);
        SetOverride(0x00A1,        CharacterClass.PossiblyHighANSI);
        SetOverride(0x00A4,        CharacterClass.PossiblyHighANSI);
        SetOverride(0x00A7, 0x00A8, CharacterClass.PossiblyHighANSI);
        SetOverride(0x00AA,        CharacterClass.PossiblyHighANSI);
        SetOverride(0x00AD,        CharacterClass.PossiblyHighANSI);
        SetOverride(0x00AF,        CharacterClass.PossiblyHighANSI);
        SetOverride(0x00B0, 0x00B4, CharacterClass.PossiblyHighANSI);
        SetOverride(0x00B6, 0x00BA, CharacterClass.PossiblyHighANSI);
        SetOverride(0x00BC, 0x00BF, CharacterClass.PossiblyHighANSI);
        SetOverride(0x00D7,        CharacterClass.PossiblyHighANSI);
        SetOverride(0x00F7,        CharacterClass.PossiblyHighANSI);
        SetOverride(0x00E0, 0x00E1, CharacterClass.HighANSIOrEastAsianIfHintEastAsiaAndEastAsiaLangZHOrEastAsianCharSetIsBig5OrGB2312);
        SetOverride(0x00E8, 0x00EA, CharacterClass.HighANSIOrEastAsianIfHintEastAsiaAndEastAsiaLangZHOrEastAsianCharSetIsBig5OrGB2312);
        SetOverride(0x00EC, 0x00ED, CharacterClass.HighANSIOrEastAsianIfHintEastAsiaAndEastAsiaLangZHOrEastAsianCharSetIsBig5OrGB2312);
        SetOverride(0x00F2, 0x00F3, CharacterClass.HighANSIOrEastAsianIfHintEastAsiaAndEastAsiaLangZHOrEastAsianCharSetIsBig5OrGB2312);
        SetOverride(0x00F9, 0x00FA, CharacterClass.HighANSIOrEastAsianIfHintEastAsiaAndEastAsiaLangZHOrEastAsianCharSetIsBig5OrGB2312);
        SetOverride(0x00FC,        CharacterClass.HighANSIOrEastAsianIfHintEastAsiaAndEastAsiaLangZHOrEastAsianCharSetIsBig5OrGB2312);
        SetRange(0x0100, 0x017F, CharacterClass.HighANSIOrEastAsianIfHintEastAsiaAndEastAsiaLangZHOrEastAsianCharSetIsBig5OrGB2312);
        SetRange(0x0180, 0x024F, CharacterClass.HighANSIOrEastAsianIfHintEastAsiaAndEastAsiaLangZHOrEastAsianCharSetIsBig5OrGB2312);
        SetRange(0x0250, 0x02AF, CharacterClass.HighANSIOrEastAsianIfHintEastAsiaAndEastAsiaLangZHOrEastAsianCharSetIsBig5OrGB2312);
        SetRange(0x02B0, 0x02FF, CharacterClass.HighANSIOrEastAsianIfHintEastAsia);
        SetRange(0x0300, 0x036F, CharacterClass.HighANSIOrEastAsianIfHintEastAsia);
        SetRange(0x0370, 0x03CF, CharacterClass.HighANSIOrEastAsianIfHintEastAsia);
        SetRange(0x0400, 0x04FF, CharacterClass.HighANSIOrEastAsianIfHintEastAsia);
        // Ranges mapped to ASCII resolve to the Ascii slot in GetScriptFamily unless
        // complex-script hints apply.
        SetRange(0x0590, 0x05FF, CharacterClass.ASCII);
        SetRange(0x0600, 0x06FF, CharacterClass.ASCII);
        SetRange(0x0700, 0x074F, CharacterClass.ASCII);
        SetRange(0x0750, 0x077F, CharacterClass.ASCII);
        SetRange(0x0780, 0x07BF, CharacterClass.ASCII);
        SetRange(0x1100, 0x11FF, CharacterClass.EastAsian);
        SetRange(0x1E00, 0x1EFF, CharacterClass.HighANSIOrEastAsianIfHintEastAsiaAndEastAsiaLangZH);
        SetRange(0x1F00, 0x1FFF, CharacterClass.HighANSI);
        SetRange(0x2000, 0x206F, CharacterClass.HighANSIOrEastAsianIfHintEastAsia);
        SetRange(0x2070, 0x209F, CharacterClass.HighANSIOrEastAsianIfHintEastAsia);
        SetRange(0x20A0, 0x20CF, CharacterClass.HighANSIOrEastAsianIfHintEastAsia);
        SetRange(0x20D0, 0x20FF, CharacterClass.HighANSIOrEastAsianIfHintEastAsia);
        SetRange(0x2100, 0x214F, CharacterClass.HighANSIOrEastAsianIfHintEastAsia);
        SetRange(0x2150, 0x218F, CharacterClass.HighANSIOrEastAsianIfHintEastAsia);
        SetRange(0x2190, 0x21FF, CharacterClass.HighANSIOrEastAsianIfHintEastAsia);
        SetRange(0x2200, 0x22FF, CharacterClass.HighANSIOrEastAsianIfHintEastAsia);
        SetRange(0x2300, 0x23FF, CharacterClass.HighANSIOrEastAsianIfHintEastAsia);
        SetRange(0x2400, 0x243F, CharacterClass.HighANSIOrEastAsianIfHintEastAsia);
        SetRange(0x2440, 0x245F, CharacterClass.HighANSIOrEastAsianIfHintEastAsia);
        SetRange(0x2460, 0x24FF, CharacterClass.HighANSIOrEastAsianIfHintEastAsia);
        SetRange(0x2500, 0x257F, CharacterClass.HighANSIOrEastAsianIfHintEastAsia);
        SetRange(0x2580, 0x259F, CharacterClass.HighANSIOrEastAsianIfHintEastAsia);
        SetRange(0x25A0, 0x25FF, CharacterClass.HighANSIOrEastAsianIfHintEastAsia);
        SetRange(0x2600, 0x26FF, CharacterClass.HighANSIOrEastAsianIfHintEastAsia);
        SetRange(0x2700, 0x27BF, CharacterClass.HighANSIOrEastAsianIfHintEastAsia);
        SetRange(0x2E80, 0x2EFF, CharacterClass.EastAsian);
        SetRange(0x2F00, 0x2FDF, CharacterClass.EastAsian);
        SetRange(0x2FF0, 0x2FFF, CharacterClass.EastAsian);
        SetRange(0x3000, 0x303F, CharacterClass.EastAsian);
        SetRange(0x3040, 0x309F, CharacterClass.EastAsian);
        SetRange(0x30A0, 0x30FF, CharacterClass.EastAsian);
        SetRange(0x3100, 0x312F, CharacterClass.EastAsian);
        SetRange(0x3130, 0x318F, CharacterClass.EastAsian);
        SetRange(0x3190, 0x319F, CharacterClass.EastAsian);
        SetRange(0x3200, 0x32FF, CharacterClass.EastAsian);
        SetRange(0x3300, 0x33FF, CharacterClass.EastAsian);
        SetRange(0x3400, 0x4DBF, CharacterClass.EastAsian);
        SetRange(0x4E00, 0x9FAF, CharacterClass.EastAsian);
        SetRange(0xA000, 0xA48F, CharacterClass.EastAsian);
        SetRange(0xA490, 0xA4CF, CharacterClass.EastAsian);
        SetRange(0xAC00, 0xD7AF, CharacterClass.EastAsian);
        // Surrogate code units are classed EastAsian one half at a time, because lookup is per
        // char rather than per code point.
        SetRange(0xD800, 0xDB7F, CharacterClass.EastAsian);
        SetRange(0xDB80, 0xDBFF, CharacterClass.EastAsian);
        SetRange(0xDC00, 0xDFFF, CharacterClass.EastAsian);
        SetRange(0xE000, 0xF8FF, CharacterClass.HighANSIOrEastAsianIfHintEastAsia);
        SetRange(0xF900, 0xFAFF, CharacterClass.EastAsian);
        SetRange(0xFB00, 0xFB1C, CharacterClass.HighANSIOrEastAsianIfHintEastAsia);
        SetRange(0xFB1D, 0xFB4F, CharacterClass.ASCII);
        SetRange(0xFB50, 0xFDFF, CharacterClass.ASCII);
        SetRange(0xFE30, 0xFE4F, CharacterClass.EastAsian);
        SetRange(0xFE50, 0xFE6F, CharacterClass.EastAsian);
        SetRange(0xFE70, 0xFEFE, CharacterClass.ASCII);
        SetRange(0xFF00, 0xFFEF, CharacterClass.EastAsian);

        // Code units that no call touched still hold the enum's zero value and become HighANSI
        // here.
        for (var i = 0; i < classes.Length; i++)
        {
            if (classes[i] == 0)
                classes[i] = CharacterClass.HighANSI;
        }
    }

    /// <summary>
    /// EastAsian is always wide. PossiblyHighANSI and the two LangZH conditional classes are wide
    /// only when eastAsianHint is set, and all other classes, including
    /// HighANSIOrEastAsianIfHintEastAsia, never are. E.g. U+4E00 is wide either way, U+00E0 only
    /// with the hint, and U+2000 never.
    /// </summary>
    public static bool IsWideCharacter(char character, bool eastAsianHint)
    {
        var characterClass = classes
            [character];

        return characterClass == CharacterClass.EastAsian || ((characterClass == CharacterClass.PossiblyHighANSI ||
            characterClass == CharacterClass.HighANSIOrEastAsianIfHintEastAsiaAndEastAsiaLangZHOrEastAsianCharSetIsBig5OrGB2312 ||
            characterClass == CharacterClass.HighANSIOrEastAsianIfHintEastAsiaAndEastAsiaLangZH) && eastAsianHint);
    }

    /// <summary>
    /// Tests the numeric range directly instead of the table, so the overrides inside 0xA0-0xFF do
    /// not affect the result.
    /// </summary>
    public static bool IsHighAnsiRange(char character)
    {
        return character >= 0xA0 && character <= 0xFF;
    }

    /// <summary>
    /// First resolves the three conditional classes to EastAsian or HighANSI from the hints, then
    /// picks the slot. E.g. U+0100 with HintEastAsia and EastAsianCharSetIsBig5OrGB2312 resolves to
    /// EastAsian and returns the EastAsian slot; with HintEastAsia alone it resolves to HighANSI.
    /// </summary>
    public static FontSlot GetScriptFamily(char character, TextHints hints)
    {
        var characterClass = classes[character];

        switch (characterClass)
        {
            case CharacterClass.HighANSIOrEastAsianIfHintEastAsia:
                characterClass = (hints & TextHints.HintEastAsia) != 0
                    ? CharacterClass.EastAsian
                    : CharacterClass.HighANSI;

                break;

            case CharacterClass.HighANSIOrEastAsianIfHintEastAsiaAndEastAsiaLangZH:
                characterClass = ((hints & TextHints.HintEastAsia) != 0) &&
                    ((hints & TextHints.EastAsiaLangZH) != 0)
                        ? CharacterClass.EastAsian
                        : CharacterClass.HighANSI;

                break;

            case CharacterClass.HighANSIOrEastAsianIfHintEastAsiaAndEastAsiaLangZHOrEastAsianCharSetIsBig5OrGB2312:
                characterClass = ((hints & TextHints.HintEastAsia) != 0) && ((hints &
                    (TextHints.EastAsiaLangZH | TextHints.EastAsianCharSetIsBig5OrGB2312)) != 0)
                        ? CharacterClass.EastAsian
                        : CharacterClass.HighANSI;

                break;
        }

        // The east-Asian hint outranks the complex-script hints only for characters resolved to
        // EastAsian.
        if (characterClass == CharacterClass.EastAsian && (hints & TextHints.HintEastAsia) != 0)
            return FontSlot.EastAsian;

        // Any complex-script or bidirectional hint sends every remaining character, even ASCII, to
        // the ComplexScript slot.
        if ((hints & (TextHints.ColumnContainsComplexScriptCharacters | TextHints.ParagraphIsBidirectional)) != 0)
            return FontSlot.ComplexScript;

        // PossiblyHighANSI is not resolved above and falls to the default HAnsi; an EastAsian
        // character without the hint still gets the EastAsian slot here.
        return characterClass switch
        {
            CharacterClass.EastAsian => FontSlot.EastAsian,
            CharacterClass.HighANSI => FontSlot.HAnsi,
            CharacterClass.ASCII => FontSlot.Ascii,
            _ => FontSlot.HAnsi
        };
    }

    private static void SetRange(int start, int end, CharacterClass value)
    {
        for (int i = start; i <= end; i++)
            classes[i] = value;
    }

    /// <summary>
    /// Single-code-unit form of the range overload below.
    /// </summary>
    private static void SetOverride(int start, CharacterClass value)
    {
        SetOverride(start, start, value);
    }

    private static void SetOverride(int start, int end, CharacterClass value)
    {
        for (int i = start; i <= end; i++)
            classes[i] = value;
    }
}

internal abstract partial class PdfObjectBase2 : PdfContentFilter
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor PatternTypeKey = new(ResourceStrings.GetString(-1865036359), PdfObjectType2.Number, 182, PdfVersion.PDF_1_0, PdfRequirement.Required, null);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor MatrixKey = new(ResourceStrings.GetString(-1864696415), PdfObjectType2.Array, 183, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);

    /// <summary>
    /// Sets the dictionary's Owner to this wrapper before any accessor can run.
    /// </summary>
    private protected PdfObjectBase2(PdfDictionary dictionary)
    {
        pdfDictionary = dictionary;
        pdfDictionary.Owner = this;
    }

    /// <summary>
    /// Source and GetSourceObject expose the same dictionary.
    /// </summary>
    internal sealed override DataSource2 Source => pdfDictionary;

    internal sealed override PdfDictionary GetSourceObject()
    {
        return pdfDictionary;
    }

    internal sealed override AccessFlags GetPatternKind()
    {
        return AnnotationExtensions.GetFlagValue(this, false, AccessFlags.Pattern);
    }

    internal sealed override void SetPatternKind(AccessFlags value)
    {
        AnnotationExtensions.SetFlagValue(this, value, false, AccessFlags.Pattern);
    }

    /// <summary>
    /// Stores the enum's numeric value plus one, so an EntryType of 0 is written as 1 and 1 is
    /// written as 2.
    /// </summary>
    private protected void SetNumberValue(EntryType entryType)
    {
        pdfDictionary.SetInheritableValue(PatternTypeKey, CachedNumber.FromInt32((int) entryType + 1));
    }

    public bool Evaluate()
    {
        return CheckVisibility();
    }

    public Matrix GetArrayValue()
    {
        // The inheritable matrix entry is cast to PdfArray before it is converted.
        return Matrix.FromArray((PdfArray) (object) pdfDictionary.GetInheritableValue(MatrixKey));
    }

    public void SetArrayValue(Matrix matrix)
    {
        // The identity matrix is passed as null rather than as an array of its values.
        pdfDictionary.SetInheritableValue(MatrixKey, matrix == Matrix.GetIdentity()
            ? null
            : matrix.ToArray());
    }

    private protected sealed override PdfContentFilter ResolveInternal(PdfDocument2 document)
    {
        return Resolve(document);
    }

    /// <summary>
    /// When TryResolve succeeds, the result is rewrapped through CreateFromDictionary, using a
    /// stream's dictionary or the dictionary itself; otherwise this same instance is returned.
    /// </summary>
    internal PdfObjectBase2 Resolve(PdfDocument2 document)
    {
        if (TryResolve(pdfDictionary.ResolveStream(), document, true, out var resolved))
        {
            return CreateFromDictionary(resolved.GetObjectType() == PdfObjectType.Stream
                ? ((DecodeContext2) (object) resolved).GetDictionary()
                : (PdfDictionary) (object) resolved);
        }

        return this;
    }

    /// <summary>
    /// Like Resolve, except that the object goes through options.Apply and is always rewrapped
    /// through CreateFromDictionary.
    /// </summary>
    internal PdfObjectBase2 ApplyTransform(CloneOptions2 options)
    {
        var source = pdfDictionary.ResolveStream();
        source = options.Apply(source);

        return CreateFromDictionary(source.GetObjectType() == PdfObjectType.Stream
            ? ((DecodeContext2) (object) source).GetDictionary()
            : (PdfDictionary) (object) source);
    }

    /// <summary>
    /// Backs Evaluate; each derived type supplies its own rule.
    /// </summary>
    private protected abstract bool CheckVisibility();
}

/// <summary>
/// Reverses the byte order of each 32-bit word, e.g. 01 02 03 04 becomes 04 03 02 01.
/// </summary>
internal readonly struct ByteSwapper : IByteSwappable, IByteCodec
{
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public byte GetControlByte() => ByteTransform.Hasher.Shuffle(0, 1, 2, 3);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Transform(ReadOnlySpan<byte> source, Span<byte> destination)
    {
        ref var sourceRef = ref System.Runtime.CompilerServices.Unsafe.As<byte, uint>(
            ref System.Runtime.InteropServices.MemoryMarshal.GetReference(source));
        ref var destinationRef = ref System.Runtime.CompilerServices.Unsafe.As<byte, uint>(
            ref System.Runtime.InteropServices.MemoryMarshal.GetReference(destination));

        // Only whole words are processed: a 10-byte source converts 8 bytes and leaves the last 2
        // bytes of destination untouched. The writes have no bounds checks, so destination must be
        // at least as long as those words.
        var count = source.Length / sizeof(uint);

        for (var i = 0; i < count; i++)
        {
            var value = System.Runtime.CompilerServices.Unsafe.Add(ref sourceRef, i);

            System.Runtime.CompilerServices.Unsafe.Add(ref destinationRef, i) =
                BinaryPrimitives.ReverseEndianness(value);
        }
    }
}

/// <summary>
/// Checks entries under the ExtGState key: BuildEntryLabel returns null for an acceptable entry and
/// an error message otherwise.
/// </summary>
internal sealed class ExtGStateResourceHandler : ResolverBase<DefaultValueSource>
{
    internal ExtGStateResourceHandler(CategoryDefinitions definitions) : base(definitions, CategoryDefinitions.ExtGStateKey) { }

    protected override string GetResourceName(DefaultValueSource source) => ResourceStrings.GetString(-1864706352);
    private protected override Operand GetAttributes(DefaultValueSource source) => source.GetSourceObject();

    protected override PdfKeyDescriptor GetKeyDescriptor() => CategoryDefinitions.ExtGStateKey;

    protected override string BuildEntryLabel(Operand value, int index)
    {
        // A non-dictionary entry is reported with its index, the key's name, its actual type name
        // and the expected Dictionary type name.
        if (value.GetObjectType() != PdfObjectType.Dictionary)
            return ErrorFactory.InvalidType(index, GetKeyDescriptor().GetName(), ArrayAccessor.GetTypeName(value.GetObjectType()), ArrayAccessor.GetTypeName(PdfObjectType.Dictionary));

        // A dictionary whose flag lookup yields None or ExtGState is accepted; any other value is
        // reported as an invalid subtype.
        if (AnnotationExtensions.TryGetFlagValue((PdfDictionary) (object) value, false, false, AccessFlags.ExtGState) is AccessFlags.None or AccessFlags.ExtGState)
            return null;

        return ErrorFactory.InvalidSubtype(index, GetKeyDescriptor().GetName(), AccessFlags.ExtGState);
    }
}
