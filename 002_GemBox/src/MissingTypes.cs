/*
 * Groups four unrelated helpers for font and PDF handling. ThrowHelpers raises exceptions from
 * methods that are never inlined. NameTable3 keeps a name-keyed map of NameEntry records whose
 * values are built from its own integer fields. PageTreeNode wraps a PdfDictionary as a root
 * object and reads and writes entries through fixed descriptors, validating a two-element box
 * array. EncodingMap2 builds, for a byte encoding, one Unicode char per code plus a reverse
 * char-to-code map from glyph name segments, with U+FFFD marking codes that have no char.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using GemBox.Pdf;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;

internal static class ThrowHelpers
{
    // Methods
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T ThrowIncompatible<T>(CodePoint e)
    {
        throw new InvalidTableException(e);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ThrowUnsupported()
    {
        throw new FontFormatException(ResourceStrings.ResolveString(1898440643));
    }
}

internal sealed partial class NameTable3
{
    /// <summary>
    /// Register combines these into each new NameEntry; lifetime also gates whether Register adds
    /// anything.
    /// </summary>
    internal int baseOffset, lifetime, slack, hits, tag;

    internal NameTable3(Dictionary<string, NameEntry> entries)
    {
        // The caller's dictionary is stored by reference, so entries added or removed by Register
        // show up in it.
        entryMap = entries;
    }

    internal void Register(NamedFont font)
    {
        // Registers under the font's own name with index 0.
        Register(font, font.GetName(), 0);
    }

    /// <summary>
    /// Does nothing when lifetime is zero or negative. Otherwise it replaces any entry under k. For
    /// example, lifetime 3, baseOffset 10 and index 2 store NameEntry(font, 5, 12, slack).
    /// </summary>
    internal void Register(NamedFont font, string k, int index)
    {
        if (lifetime <= 0)
            return;

        //Make sure that previously saved entry of the same name is replaced by new entry.
        entryMap.Remove(k);

        if (lifetime > 0)
        {
            entryMap.Add(k, new(font, lifetime + index, baseOffset + index, slack));
        }
    }

    /// <summary>
    /// Returns -1 when the name has no entry, otherwise the stored Offset.
    /// </summary>
    internal int GetOffset(string fontName)
    {
        if (!entryMap.TryGetValue(fontName, out NameEntry symbolic))
        {
            return -1;
        }
        else
        {
            return symbolic.Offset;
        }
    }

    internal bool TryGetEntry(string fontName, out NameEntry symbolic)
    {
        return entryMap.TryGetValue(fontName, out symbolic);
    }
}

internal sealed partial class PageTreeNode : PdfBasicNode, IPdfObjectSource
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly PdfEntryDescriptor CountKey = new(ResourceStrings.ResolveString(1898285010), PdfObjectType2.Number, 51, PdfVersion.PDF_1_0, PdfRequirement.Required | PdfRequirement.Direct, default);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly PdfEntryDescriptor RotateKey = new(ResourceStrings.ResolveString(1898121617), PdfObjectType2.Number, 51, PdfVersion.PDF_1_0, PdfRequirement.Direct, default);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly PdfEntryDescriptor BoxKey = new(ResourceStrings.ResolveString(1898135778), PdfObjectType2.Array, 51, PdfVersion.PDF_1_1, PdfRequirement.Required | PdfRequirement.Direct, default);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly PdfEntryDescriptor OptionalNumberKey = new(ResourceStrings.ResolveString(1898121680), PdfObjectType2.Number, 59, PdfVersion.PDF_1_5, PdfRequirement.Optional, default);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfEntryDescriptor ResourcesKey = new(ResourceStrings.ResolveString(1898149766), PdfObjectType2.Dictionary, 51, PdfVersion.PDF_1_0, PdfRequirement.Required | PdfRequirement.Indirect, default);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfEntryDescriptor ParentKey = new(ResourceStrings.ResolveString(1898121670), PdfObjectType2.Dictionary, 51, PdfVersion.PDF_1_1, PdfRequirement.Optional, default);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfEntryDescriptor ChildNodesKey = new(ResourceStrings.ResolveString(1898121716), PdfObjectType2.Dictionary, 51, PdfVersion.PDF_1_0, PdfRequirement.Indirect, default);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfEntryDescriptor BoxArrayKey = new(ResourceStrings.ResolveString(1898135778), PdfObjectType2.Array, 51, PdfVersion.PDF_1_1, PdfRequirement.Optional, default);

    /// <summary>
    /// ValidateBox checks box elements against this info when the owner has a parent, and against
    /// RequiredNameKey when it has none.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly ArrayElementInfo ParentBoxElement = new(PdfObjectType2.String, 51, PdfRequirement.Required | PdfRequirement.Direct, default);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly ArrayElementInfo RequiredNameKey = new(PdfObjectType2.String, 51, PdfRequirement.Required, default);

    /// <summary>
    /// The set passed to ResetEntries in Release. It holds the names of the five descriptors
    /// yielded below, and not those of ResourcesKey, ChildNodesKey or BoxKey.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly ICollection<PdfName> KnownKeys = new HashSet<PdfName>(GetKnownDescriptors().Select(descriptor => descriptor.GetPdfName()));

    private static IEnumerable<PdfEntryDescriptor> GetKnownDescriptors()
    {
        yield return CountKey;
        yield return RotateKey;
        yield return ParentKey;
        yield return BoxArrayKey;
        yield return OptionalNumberKey;
    }

    // Constructors and Destructors
    internal PageTreeNode(PdfDictionary dictionary, IndirectObjectTable enumAndCharInfo)
    {
        nodeDictionary = dictionary;
        nodeDictionary.State = this;
        objectTable = enumAndCharInfo;
        objectTable.SetTrailer(nodeDictionary);
    }

    /// <summary>
    /// Starts from an empty dictionary and builds a new table over the section, whose root is that
    /// dictionary.
    /// </summary>
    internal PageTreeNode(XrefSection s)
    {
        nodeDictionary = PdfDictionary.Create();
        nodeDictionary.State = this;
        objectTable = new(s, nodeDictionary, false);
    }

    internal override PdfBasicCollection Source => nodeDictionary;

    // Properties
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly IndirectObjectTable objectTable;

    // Methods
    [SpecialName]
    internal override PdfDictionary GetDictionary() { return nodeDictionary; }

    [SpecialName]
    private protected override bool IsRoot() { return true; }

    [SpecialName]
    internal override IndirectObjectTable GetReference() { return objectTable; }

    internal void SetCount(int value)
    {
        // Negative counts are rejected before anything is written.
        if (value < 0)
            throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898121711), value, ResourceStrings.ResolveString(1898171492));

        nodeDictionary.SetEntry(CountKey, PdfInteger.Create(value));
    }

    internal void SetRotate(long? value)
    {
        // A null value skips the check, because a lifted comparison with null is false, and it is
        // stored as a null entry.
        if (value < 0)
            throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898121698), value, ResourceStrings.ResolveString(1898171492));

        nodeDictionary.SetEntry(RotateKey, value.HasValue ? PdfInteger.FromInt64(value.Value) : null);
    }

    [SpecialName]
    public PdfDictionary GetResources() { return (PdfDictionary)nodeDictionary.GetEntry(ResourcesKey); }

    [SpecialName]
    public PdfDictionary GetParentDictionary() { return GetParent(nodeDictionary); }

    [SpecialName]
    public PdfDictionary GetChildNodes() { return (PdfDictionary)nodeDictionary.GetEntry(ChildNodesKey); }

    [SpecialName]
    public PdfArray GetArray() { return GetBox(this, nodeDictionary); }

    internal override void Release()
    {
        nodeDictionary.SetChildrenShallow();
        nodeDictionary.ResetEntries(KnownKeys);
    }

    public override string ToString()
    {
        return FormatHelpers.FormatInvariant(ResourceStrings.ResolveString(1898122773), GetDisplayName());
    }

    /// <summary>
    /// When the parent entry is an indirect object with no content yet, it is loaded inside a
    /// raw-mode parser scope, and the scope is disposed before the entry is read.
    /// </summary>
    internal static PdfDictionary GetParent(PdfDictionary dictionary)
    {
        if (dictionary.TryGetValue(ParentKey.GetPdfName(), out var o) && o.IsIndirect())
        {
            var indirect = (PdfIndirectObject)o;
            if (!indirect.HasContent())
                using (PdfDocumentParser.RawModeScope scope = indirect.Store.Document.GetDocument().GetParser().EnterRawMode())
                    indirect.EnsureLoaded();
        }

        return (PdfDictionary)dictionary.GetEntry(ParentKey);
    }

    /// <summary>
    /// With a parent dictionary the array is read under BoxKey, which is Required and Direct;
    /// without one it is read under BoxArrayKey, which is Optional. Both resolve the same string
    /// id.
    /// </summary>
    internal static PdfArray GetBox(IPdfObjectSource owner, PdfDictionary dictionary)
    {
        var widths = owner.GetParentDictionary();
        return ValidateBox((PdfArray)dictionary.GetEntry(widths == null ? BoxArrayKey : BoxKey), widths != null, dictionary);
    }

    /// <summary>
    /// A null array passes through. Any other array needs exactly two elements, and each is checked
    /// against the info chosen by lastChar.
    /// </summary>
    internal static PdfArray ValidateBox(PdfArray result, bool lastChar, PdfDictionary dictionary)
    {
        if (result != null)
        {
            if (result.Count != 2)
                throw new InvalidPdfDictionaryEntryException(MessageFormatter.FormatLength(2), lastChar ? BoxKey : BoxArrayKey, dictionary, result);

            ArrayElementInfo mandatory = lastChar ? ParentBoxElement : RequiredNameKey;
            ValidateElement(result, 0, mandatory);
            ValidateElement(result, 1, mandatory);
        }

        return result;
    }

    PdfDictionary IPdfObjectSource.GetSourceDictionary() => nodeDictionary;
    IndirectObjectTable IPdfObjectSource.GetReference() => objectTable;
    void IPdfObjectSource.Release() => Release();
}

internal sealed class EncodingMap2 : EncodingMap
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly FontEncoding encoding;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string name;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ByteSegment[] glyphs;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly char[] chars;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CachedValue<CachedEncoder> cachedEncoder;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<char, byte> codes = new Dictionary<char, byte>(239);

    /// <summary>
    /// Each code whose segment has bytes appends its glyph name, and only the last appended char is
    /// kept. For example, at length 5, appending 3 chars removes 2 starting at 5, leaving the third
    /// char at index 5. The first code wins for a repeated char. Codes without a name take the
    /// filler's char, or U+FFFD, so there is exactly one char per code.
    /// </summary>
    public EncodingMap2(FontEncoding baseEncoding, string fontName, ByteSegment[] charInfos, bool initializeOnce = false, Func<byte, char?> expansionFiller = null, TaggedValue[] expansion = null)
    {
        encoding = baseEncoding;
        name = fontName;
        glyphs = charInfos;

        StringBuilder builder = StringBuilderPool.Acquire(256);
        for (int code = 0; code < charInfos.Length; code++)
        {
            ByteSegment glyph = charInfos[code];
            bool appended = false;
            if (glyph.Bytes != null)
            {
                int length = builder.Length;
                GlyphNames.AppendName(glyph, initializeOnce, builder);
                if (builder.Length > length)
                {
                    char symbol = builder[builder.Length - 1];
                    builder.Remove(length, builder.Length - length - 1);
                    if (!codes.ContainsKey(symbol))
                        codes.Add(symbol, (byte)code);
                    appended = true;
                }
            }

            if (!appended)
                builder.Append(expansionFiller?.Invoke((byte)code) ?? '\uFFFD');
        }

        if (expansion != null)
        {
            foreach (TaggedValue entry in expansion)
            {
                // This writes into the caller's array, which is the same array as glyphs, so the
                // copied glyph becomes visible through this map.
                if (entry.GetPosition() >= 0)
                    charInfos[entry.GetCode()] = charInfos[entry.GetPosition()];

                builder[entry.GetCode()] = entry.GetSymbol();
                // Dictionary.Add throws if the symbol already maps to a code, including one added
                // from a glyph name above.
                codes.Add(entry.GetSymbol(), entry.GetCode());
            }
        }

        // chars has the same length as charInfos, and each byte value indexes it directly.
        chars = StringBuilderPool.ToStringAndRelease(builder).ToCharArray();
    }

    [SpecialName]
    public override bool IsSymbolic() => false;

    [SpecialName]
    public override FontEncoding GetBaseEncoding() => encoding;

    [SpecialName]
    internal override char[] GetUnicodeChars() => chars;

    internal override bool TryGetGlyph(int code, out ByteSegment glyph)
    {
        glyph = glyphs[code];
        return glyph.Bytes != null;
    }

    internal override PdfBasicObject ToPdfObject() => EnumHelper.ToPdfObject<FontEncoding>(encoding);

    internal override SampledCurve3 CreateCurve() => new SampledCurve3(0, 255, new double[256], double.NaN);

    internal override int GetCode(char symbol)
    {
        if (!codes.TryGetValue(symbol, out byte code))
            return -1;

        return code;
    }

    /// <summary>
    /// U+FFFD marks a code with no char; the glyph is returned either way.
    /// </summary>
    internal override bool TryGetChar(int code, out char symbol, out ByteSegment glyph)
    {
        symbol = chars[code];
        glyph = glyphs[code];
        return symbol != '\uFFFD';
    }

    /// <summary>
    /// Returns false at the first byte whose char is U+FFFD; a zero count returns true.
    /// </summary>
    public override bool IsValidBytes(byte[] bytes, int offset, int count)
    {
        for (int i = 0; i < count; i++)
        {
            if (chars[bytes[offset + i]] == '\uFFFD')
                return false;
        }

        return true;
    }

    public override string ToString() => name;

    /// <summary>
    /// The clone leaves this map's glyphs untouched. The new map gets no filler and no expansion,
    /// so cleared codes, and codes that previously drew their char from a filler or an expansion,
    /// get U+FFFD unless their glyph yields a name.
    /// </summary>
    internal EncodingMap2 WithoutCodes(byte[] removedCodes)
    {
        ByteSegment[] copy = (ByteSegment[])glyphs.Clone();
        foreach (byte code in removedCodes)
            copy[code] = default;

        return new EncodingMap2(encoding, name, copy, false, null, null);
    }

    /// <summary>
    /// Callers get a shallow copy of the array, so replacing its elements does not change this map.
    /// </summary>
    internal ByteSegment[] GetGlyphs() => (ByteSegment[])glyphs.Clone();

    /// <summary>
    /// Created on first call and reused afterwards, built from this map's encoding, name, glyphs
    /// and chars.
    /// </summary>
    internal CachedEncoder GetCachedEncoder()
    {
        if (!cachedEncoder.HasValue())
            cachedEncoder = (CachedValue<CachedEncoder>)new CachedEncoder(encoding, name, glyphs, chars, '\uD800');

        return (CachedEncoder)cachedEncoder;
    }

    private protected override string DecodeText(byte[] bytes, int offset, int count)
    {
        // Zero bytes return the empty string without allocating.
        if (count == 0)
            return string.Empty;

        char[] result = new char[count];
        for (int i = 0; i < count; i++)
        {
            char symbol = chars[bytes[offset + i]];
            // The NoOpByteBuffer call runs for each unmapped byte, and U+FFFD is still written at
            // that position.
            if (symbol == '\uFFFD')
                PdfEncodingExtensions.NoOpByteBuffer(this, bytes, offset);

            result[i] = symbol;
        }

        return new string(result);
    }
}
