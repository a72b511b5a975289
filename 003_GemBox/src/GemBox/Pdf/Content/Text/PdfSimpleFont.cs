/*
 * Base for simple PDF fonts, which are single-byte, horizontal-only fonts. It reads and writes the
 * FirstChar, LastChar, Widths, Encoding and FontDescriptor entries of the font dictionary. Widths,
 * descriptor, encoding and implicit base encoding are each worked out on first access and cached
 * in Defined fields. A font can be wrapped from an existing dictionary or built new from a face,
 * widths, descriptor and encodings, in which case the constructor writes placeholder or final
 * entries. When entries are absent, standard-font metrics and encodings fill the gaps. Decode
 * resolves a byte to a glyph name through the explicit encoding, then the implicit base encoding,
 * then .notdef. SaveWidths and SaveEncoding write the cached objects back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GemBox.Binary;
using GemBox.Pdf.Content.Text.Formatting;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;

namespace GemBox.Pdf.Content.Text
{
    internal abstract class PdfSimpleFont : PdfBasicFont
    {
        /// <summary>
        /// Each entry info pairs a dictionary key with its allowed value types, minimum PDF version
        /// and required/optional options; the accessors below go through these.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo NameEntryInfo = new PdfDictionaryEntryInfo("Name",
            PdfValueTypes.Name, 262, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo FirstCharEntryInfo = new PdfDictionaryEntryInfo("FirstChar",
            PdfValueTypes.Number, 263, PdfVersion.PDF_1_0, PdfValueOptions.Required);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo LastCharEntryInfo = new PdfDictionaryEntryInfo("LastChar",
            PdfValueTypes.Number, 263, PdfVersion.PDF_1_0, PdfValueOptions.Required);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo WidthsEntryInfo = new PdfDictionaryEntryInfo("Widths",
            PdfValueTypes.Array, 263, PdfVersion.PDF_1_0,
            PdfValueOptions.Required, PdfValueOptions.Required | PdfValueOptions.Indirect);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        static readonly PdfDictionaryEntryInfo EncodingEntryInfo = new PdfDictionaryEntryInfo("Encoding",
            PdfValueTypes.Name | PdfValueTypes.Dictionary, 263, PdfVersion.PDF_1_0,
            PdfValueOptions.Optional);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly PdfDictionaryEntryInfo FontDescriptorEntryInfo = new PdfDictionaryEntryInfo("FontDescriptor",
            PdfValueTypes.Dictionary, 263, PdfVersion.PDF_1_0, PdfValueOptions.Required, PdfValueOptions.Required | PdfValueOptions.Indirect);

        /// <summary>
        /// Each Defined field records whether its value has been resolved, apart from the value
        /// itself. Null values assigned by the constructor therefore count as resolved, and the
        /// getters do not recompute them.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Defined<PdfSimpleFontWidths> widths;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Defined<PdfFontDescriptor> fontDescriptor;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Defined<PdfSimpleFontEncoding> encoding;
        /// <summary>
        /// Encoding used when the Encoding entry gives no name for a code; see
        /// CreateImplicitBaseEncoding and Decode.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Defined<PdfSimpleFontEncoding> implicitBaseEncoding;

        internal sealed override bool IsSimple => true;

        internal sealed override bool IsVerticalWritingMode => false;

        /// <summary>
        /// Supplies the built-in encoding of the embedded font program; used for TrueType fonts and
        /// for Type1/MMType1 fonts that have an embedded program.
        /// </summary>
        protected abstract PdfSimpleFontEncoding GetEmbeddedFontProgramEncoding();

        /// <summary>
        /// Wraps an existing dictionary; every cached value then starts unresolved and is read
        /// lazily from the entries.
        /// </summary>
        private protected PdfSimpleFont(PdfDictionary dictionary) : base(dictionary)
        {
        }

        /// <summary>
        /// Pre-fills the four caches, so the lazy getters return these objects instead of reading
        /// the dictionary.
        /// </summary>
        internal PdfSimpleFont(PdfBasicFontFace documentFace, PdfToUnicodeCMap toUnicode,
            PdfSimpleFontWidths widths, PdfFontDescriptor fontDescriptor,
            PdfSimpleFontEncoding encoding, PdfSimpleFontEncoding implicitBaseEncoding)
            : base(documentFace, toUnicode)
        {
            this.widths = widths;
            this.fontDescriptor = fontDescriptor;
            this.encoding = encoding;
            this.implicitBaseEncoding = implicitBaseEncoding;

            // Runs before any entry is written, so the dictionary is set up before BaseFont and
            // the rest are assigned.
            Initialize();

            // fontDescriptor is dereferenced here, so this constructor needs a non-null
            // descriptor.
            this.BaseFont = fontDescriptor.FontName;

            // Placeholders: FirstChar and LastChar set to 0 and an empty Widths array, until
            // SaveWidths writes the real range.
            this.FirstCharEntry = byte.MinValue;
            this.LastCharEntry = byte.MinValue;
            this.WidthsEntry = PdfArray.Create();

            this.FontDescriptorEntry = fontDescriptor;

            if (encoding != null)
            {
                // A predefined encoding is written as its name. Any other encoding must be a
                // PdfEmbeddedSimpleFontEncoding, which is written as an indirect encoding
                // dictionary; SaveEncoding later relies on that dictionary.
                this.EncodingEntry = encoding.Name != PdfSimpleFontEncodingName.None ?
                    PdfEnum.GetName(encoding.Name) :
                    PdfIndirectObject.Create(PdfEncodingDictionary.Create((PdfEmbeddedSimpleFontEncoding)encoding).Dictionary);
            }

            // ToUnicode is stored as a stream built from the CMap.
            if (toUnicode != null)
            {
                this.ToUnicodeEntry = PdfEmbeddedCMap.Create(toUnicode).Dictionary.ParentStream;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [Obsolete("This entry is obsolete and should not be used.")]
        internal PdfName Name
        {
            // Reads the optional Name entry as a PdfName.
            get => dictionary.GetValue<PdfName>(NameEntryInfo);
            set => dictionary[NameEntryInfo] = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        byte FirstCharEntry
        {
            // Convert.ToByte throws OverflowException for stored values outside 0–255.
            get => Convert.ToByte(dictionary.GetValue<PdfInteger>(FirstCharEntryInfo).Value);
            set => dictionary[FirstCharEntryInfo] = PdfInteger.Create(value);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        byte LastCharEntry
        {
            get => Convert.ToByte(dictionary.GetValue<PdfInteger>(LastCharEntryInfo).Value);
            set => dictionary[LastCharEntryInfo] = PdfInteger.Create(value);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfArray WidthsEntry
        {
            get => dictionary.GetValue<PdfArray>(WidthsEntryInfo);
            set => dictionary[WidthsEntryInfo] = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        PdfFontDescriptor FontDescriptorEntry
        {
            // Returns the descriptor wrapper attached to the dictionary, creating it on first use;
            // the setter stores the wrapped dictionary, or null.
            get => dictionary.GetValue<PdfDictionary>(FontDescriptorEntryInfo).GetOrCreateAttachedObject<PdfFontDescriptor>();
            set => dictionary[FontDescriptorEntryInfo] = value?.Dictionary;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfBasicObject EncodingEntry
        {
            get => dictionary[EncodingEntryInfo];
            set => dictionary[EncodingEntryInfo] = value;
        }

        /// <summary>
        /// All three of FirstChar, LastChar and Widths must be present; if any is missing, the font
        /// counts as having no widths.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool HasWidthsEntry =>
            dictionary.ContainsKey(FirstCharEntryInfo.Key) &&
            dictionary.ContainsKey(LastCharEntryInfo.Key) &&
            dictionary.ContainsKey(WidthsEntryInfo.Key);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool HasFontDescriptorEntry => dictionary.ContainsKey(FontDescriptorEntryInfo.Key);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool HasEncodingEntry => dictionary.ContainsKey(EncodingEntryInfo.Key);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfSimpleFontWidths Widths
        {
            get
            {
                // Computed on first access and cached; later changes to the dictionary are only
                // seen after SaveWidths or a new instance.
                if (!widths.IsDefined)
                {
                    widths = CreateWidths();
                }

                return (PdfSimpleFontWidths)widths;
            }
        }

        internal sealed override PdfFontDescriptor FontDescriptor
        {
            get
            {
                if (!fontDescriptor.IsDefined)
                {
                    fontDescriptor = CreateFontDescriptor();
                }

                return (PdfFontDescriptor)fontDescriptor;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfSimpleFontEncoding Encoding
        {
            get
            {
                if (!encoding.IsDefined)
                {
                    // EncodingEntry may be absent, and whatever FromNameOrDictionary returns for
                    // it is cached, a null result included.
                    encoding = PdfSimpleFontEncoding.FromNameOrDictionary(EncodingEntry);
                }

                return (PdfSimpleFontEncoding)encoding;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal PdfSimpleFontEncoding ImplicitBaseEncoding
        {
            get
            {
                if (!implicitBaseEncoding.IsDefined)
                {
                    // Resolved once by subtype rules; Decode uses it only for codes the explicit
                    // encoding does not name.
                    implicitBaseEncoding = CreateImplicitBaseEncoding();
                }

                return (PdfSimpleFontEncoding)implicitBaseEncoding;
            }
        }

        #region Widths

        private PdfSimpleFontWidths CreateWidths()
        {
            // Only for Standard Type 1 fonts can the entries FirstChar, LastChar,
            // Widths, and FontDescriptor be omitted. In that case, the font dictionary
            // should contain just the entries Type, Subtype, and BaseFont.
            if (Subtype == PdfObjectType.Type1 && !HasWidthsEntry)
            {
                // Standard ignores any subset tag, so "ABCDEF+Times-Roman" still gets Times-Roman
                // metrics.
                var standardFont = BaseFont.Standard;
                if (standardFont != PdfStandardFontName.Unknown)
                {
                    var standardFontInfo = PdfStandardFonts.GetInfo(standardFont);
                    var standardWidths = standardFontInfo.Widths;
                    // Without an Encoding entry, the standard widths are already indexed by the
                    // font's own built-in encoding and are used as they are.
                    if (HasEncodingEntry)
                    {
                        standardWidths = UpdateStandardWidths(standardWidths,
                            standardFontInfo.Encoding, this.Encoding);
                    }
                    return standardWidths;
                }
            }
            // TrueType fonts without widths borrow Helvetica metrics. Only the exact untagged name
            // "Arial,Bold" selects Helvetica-Bold.
            if (Subtype == PdfObjectType.TrueType && !HasWidthsEntry)
            {
                var standardFont = BaseFont.ValueWithoutSubsetPrefix.ToString() == "Arial,Bold" ?
                    PdfStandardFontName.HelveticaBold : PdfStandardFontName.Helvetica;
                var info = PdfStandardFonts.GetInfo(standardFont);
                // this.Encoding may be null here, in which case UpdateStandardWidths returns the
                // Helvetica widths unchanged.
                return UpdateStandardWidths(info.Widths, info.Encoding, this.Encoding);
            }

            // Works on a clone so the dictionary's own Widths array is left as is. Any non-numeric
            // element becomes the descriptor's MissingWidth, or 0 when there is no descriptor.
            var widths = this.WidthsEntry.Clone(true);
            widths.ReplaceAllDirect(val =>
                val.ObjectType != PdfBasicObjectType.Number ?
                    PdfNumber.Create(FontDescriptor?.MissingWidth ?? 0) :
                    val);

            // Reuses an attached number collection when the clone has one, otherwise wraps the
            // array; widths are indexed from FirstChar.
            return new PdfSimpleFontWidths(this.FirstCharEntry, this.LastCharEntry,
                ((widths.AttachedObject as PdfNumberCollection) ??
                    new PdfNumberCollection(widths)).ToArray());
        }

        /// <summary>Gets a new instance of PdfSimpleFontWidths representing
        /// the new widths consistent with the custom encoding.</summary>
        /// <remarks>Used for standard Type 1 fonts when an encoding is set and
        /// for TrueType fonts without widths, which take the Helvetica or Helvetica-Bold widths.</remarks>
        private static PdfSimpleFontWidths UpdateStandardWidths(PdfSimpleFontWidths widths,
            PdfSimpleFontEncoding standardEncoding, PdfSimpleFontEncoding customEncoding)
        {
            // With no custom encoding there is nothing to remap, and the same instance is
            // returned.
            if (customEncoding == null)
            {
                return widths;
            }

            // Maps each glyph name of the standard encoding to its code over the widths'
            // FirstChar..LastChar range, so a width can be found by name.
            var standardByNameMap = new Dictionary<PdfName, byte>(widths.LastChar - widths.FirstChar + 1);
            for (int i = widths.FirstChar; i <= widths.LastChar; i++)
            {
                var index = (byte)i;
                var name = standardEncoding[index];
                if (name != null)
                {
                    standardByNameMap.Add(name, index);
                }
            }

            // The result always spans all 256 codes, so a modified result has FirstChar 0 and
            // LastChar 255.
            var newWidths = new double[256];
            var isModified = false;
            for (var i = 0; i < newWidths.Length; i++)
            {
                var index = (byte)i;
                var name = customEncoding[index];
                if (name != null)
                {
                    // Example: the custom encoding puts "A" at 200 and the standard encoding has
                    // it at 65, so newWidths[200] takes widths[65] and the table counts as
                    // modified.
                    if (standardByNameMap.TryGetValue(name, out var mappedIndex))
                    {
                        if (mappedIndex == index)
                        {
                            newWidths[index] = widths[index];
                        }
                        else
                        {
                            newWidths[index] = widths[mappedIndex];
                            isModified = true;
                        }
                    }
                    else
                    {
                        // A glyph name the standard encoding lacks gets NaN instead of a borrowed
                        // width.
                        newWidths[index] = double.NaN;
                        isModified = true;
                    }
                }
                else
                {
                    // Codes the custom encoding leaves unnamed keep the standard width at the same
                    // code.
                    newWidths[index] = widths[index];
                }
            }

            // If every code kept its own width, the original instance is returned and no new table
            // is created.
            if (isModified)
            {
                widths = new PdfSimpleFontWidths(0, 255, newWidths);
            }

            return widths;
        }

        /// <summary>
        /// Writes the cached widths back as FirstChar, LastChar and a Widths array holding LastChar
        /// - FirstChar + 1 numbers.
        /// </summary>
        internal void SaveWidths()
        {
            // Reads the cached widths directly, not through the lazy Widths getter, so the cache
            // must already hold the widths to write.
            var widths = this.widths.Value;
            this.FirstCharEntry = widths.FirstChar;
            this.LastCharEntry = widths.LastChar;
            var widthsArray = this.WidthsEntry;
            // Empties the existing array object instead of replacing it, so anything that refers
            // to this array sees the new values.
            widthsArray.Clear();
            for (int code = widths.FirstChar; code <= widths.LastChar; code++)
            {
                widthsArray.Add(PdfNumber.Create(widths[(byte)code]));
            }
            // The space displacement depends on the widths, so it is invalidated after they
            // change.
            this.InvalidateSpaceDisplacement();
        }

        #endregion

        #region FontDescriptor

        /// <summary>
        /// Type1 fonts with a standard name and no entry get a descriptor built from standard
        /// metrics. Type3 and TrueType fonts with no entry get null. Every other case reads the
        /// FontDescriptor entry.
        /// </summary>
        private PdfFontDescriptor CreateFontDescriptor()
        {
            var subtype = this.Subtype;

            // Only for Standard Type 1 fonts can the FontDescriptor be omitted.
            if (subtype == PdfObjectType.Type1 && !HasFontDescriptorEntry)
            {
                var standardFont = this.BaseFont.Standard;
                if (standardFont != PdfStandardFontName.Unknown)
                {
                    return PdfStandardFonts.GetInfo(standardFont).CreateFontDescriptor();
                }
            }

            if ((subtype == PdfObjectType.Type3 || subtype == PdfObjectType.TrueType) && !HasFontDescriptorEntry)
            {
                return null;
            }

            return this.FontDescriptorEntry;
        }

        #endregion

        #region Encoding

        /// <summary>
        /// Picks the encoding used when the explicit one gives no name. Type1 uses the embedded
        /// program's encoding, or else the standard font's built-in encoding, or else
        /// StandardEncoding for non-symbolic fonts. MMType1 follows the same steps without the
        /// standard-font lookup. TrueType always asks the font program. All other subtypes, and
        /// symbolic fonts with no program, get null.
        /// </summary>
        private PdfSimpleFontEncoding CreateImplicitBaseEncoding()
        {
            if (this.Subtype == PdfObjectType.Type1)
            {
                // The font program's built-in encoding is available only if EmbeddedFontProgram is defined.
                if (this.EmbeddedFontProgram == null)
                {
                    // A Type1 standard font without an embedded program uses its known built-in
                    // encoding, even when the font is symbolic.
                    var standardFont = this.BaseFont.Standard;
                    if (standardFont != PdfStandardFontName.Unknown)
                    {
                        return PdfStandardFonts.GetInfo(standardFont).Encoding;
                    }
                    // Without a descriptor the flags default, and that default is what IsSymbolic
                    // receives.
                    if (!PdfFontDescriptorFlagsHelper.IsSymbolic(this.FontDescriptor?.Flags ?? default))
                    {
                        return PdfSimpleFontEncodings.Standard;
                    }
                }
                else
                {
                    return this.GetEmbeddedFontProgramEncoding();
                }
            }
            else if (this.Subtype == PdfObjectType.MMType1)
            {
                // The font program's built-in encoding is available only if EmbeddedFontProgram is defined.
                if (this.EmbeddedFontProgram != null)
                {
                    // MMType1 has no standard-font fallback, unlike Type1, so it goes straight
                    // from the embedded program to the flags test.
                    return this.GetEmbeddedFontProgramEncoding();
                }
                else if (!PdfFontDescriptorFlagsHelper.IsSymbolic(this.FontDescriptor?.Flags ?? default))
                {
                    return PdfSimpleFontEncodings.Standard;
                }
            }
            else if (this.Subtype == PdfObjectType.TrueType)
            {
                // TrueType relies on the embedded program in every case, whether or not one is
                // present; the override decides what that gives.
                return this.GetEmbeddedFontProgramEncoding();
            }

            // Reached by symbolic Type1/MMType1 fonts without an embedded program, and by every
            // other subtype such as Type3.
            return null;
        }

        /// <summary>
        /// EncodingEntry must be a dictionary carrying an attached PdfEncodingDictionary, as the
        /// constructor writes for embedded encodings. With no argument, the cached encoding is
        /// saved, and it must be a PdfEmbeddedSimpleFontEncoding.
        /// </summary>
        internal void SaveEncoding(PdfEmbeddedSimpleFontEncoding encoding = null)
        {
            ((PdfEncodingDictionary)((PdfDictionary)this.EncodingEntry).AttachedObject).Save(encoding ?? ((PdfEmbeddedSimpleFontEncoding)this.encoding.Value));
        }

        #endregion

        /// <summary>
        /// Returns the glyph name bytes for one code, with a null Array segment meaning the code
        /// has no name.
        /// </summary>
        internal ByteArraySegment Decode(byte value)
        {
            var bytes = default(ByteArraySegment);
            var encoding = this.Encoding;
            if (encoding != null)
            {
                bytes = encoding.GetNameBytes(value);
            }
            if (bytes.Array == null)
            {
                // Some files don't set the Encoding in dictionary but
                // the implicit encodings are different so fallback to
                // implicit base encoding which then overrides the base encoding.
                encoding = this.ImplicitBaseEncoding;
                if (encoding != null)
                {
                    bytes = encoding.GetNameBytes(value);
                }
            }

            // An empty segment comes back only when no implicit base encoding exists. If one
            // exists but also lacks the code, .notdef is returned instead.
            return bytes.Array != null || encoding == null ?
                bytes : PdfSimpleFontEncodings.NotDefGlyphName.Value;
        }
    }
}
