/*
 * Wraps a PDF font dictionary as a typed font object and attaches itself to that dictionary.
 * FromDictionaryInternal picks the concrete subclass from the dictionary's Subtype and reuses any
 * object already attached. The embedded font program, the ToUnicode map and the space width are
 * each computed once on first access and cached in Defined fields; the Invalidate methods reset
 * them so the next read recomputes. ToFace builds a drawing font face from the descriptor, then
 * from the BaseFont name, and finally falls back to a null face.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using GemBox.Drawing;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Content.Text.Calculators;
using GemBox.Pdf.Content.Text.FontPrograms;
using GemBox.Pdf.Content.Text.Formatting;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content.Text {
	/// <summary>
	/// Represents a PDF font dictionary with font base metrics.
	/// </summary>
	abstract class PdfBasicFont : PdfContentResource {

		#region Static fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly static PdfString Space = PdfString.Create(PdfStringForm.Literal, 0x20);

		/// <summary>
		/// Subtypes accepted when FromDictionaryInternal reads Subtype; MMType1 is handled by the
		/// same class as Type1.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly static PdfObjectType[] expectedSubtypes = { PdfObjectType.Type0, PdfObjectType.Type1, PdfObjectType.MMType1, PdfObjectType.Type3, PdfObjectType.TrueType };

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly static PdfDictionaryEntryInfo ToUnicodeEntryInfo = new PdfDictionaryEntryInfo("ToUnicode", PdfValueTypes.Name | PdfValueTypes.Stream, 0x107, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly static PdfDictionaryEntryInfo BaseFontEntryInfo = new PdfDictionaryEntryInfo("BaseFont", PdfValueTypes.Name, 0xFE, PdfVersion.PDF_1_0, PdfValueOptions.Required);

		#endregion

		#region Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected readonly PdfDictionary dictionary;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Defined<PdfFontProgram> embeddedFontProgram;

		/// <summary>
		/// Can be preset by the constructor, in which case the ToUnicode entry stream is never
		/// parsed.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Defined<PdfToUnicodeCMap> toUnicode;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Defined<double> spaceDisplacement;

		/// <summary>
		/// Built once on first request with useToUnicode set, then reused for every later call.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfUnicodeCalculator cachedUnicodeCalculator;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new object.
		/// </summary>
		/// <param name="documentFace">Font face that will be used to draw content text.</param>
		/// <param name="toUnicode"><see cref="ToUnicode"/> value.</param>
		internal PdfBasicFont(PdfBasicFontFace documentFace, PdfToUnicodeCMap toUnicode) : this(PdfDictionary.CreateIndirect()) {
			DocumentFace = documentFace;
			// Because this field is already defined, the ToUnicode property returns this map as is
			// and does not read the dictionary's ToUnicode entry.
			this.toUnicode = toUnicode;
		}

		private protected PdfBasicFont(PdfDictionary dictionary) {
			this.dictionary = dictionary;
			// Attaching makes FromDictionaryInternal return this same instance for the dictionary
			// instead of creating a second wrapper.
			this.dictionary.AttachedObject = this;
		}

		#endregion

		#region Properties

		internal sealed override PdfBasicCollection Source { get => dictionary; }

		internal sealed override PdfDictionary Dictionary { get => dictionary; }

		internal sealed override PdfObjectType Type {
			get => this.GetTypeValue(true, PdfObjectType.Font);
			set => this.SetTypeValue(value, true, PdfObjectType.Font);
		}

		internal abstract override PdfObjectType Subtype { get; set; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal abstract bool IsSimple { get; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal abstract bool IsVerticalWritingMode { get; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal abstract PdfFontDescriptor FontDescriptor { get; }

		internal sealed override PdfResourceKey ResourceKey {
			get => base.ResourceKey;
			set {
				base.ResourceKey = value;

				// Once the key belongs to a container, a simple font's Name entry is cleared.
				if ((ResourceKey.Container != null) && IsSimple)
					(this as PdfSimpleFont).Name = null;
			}
		}

		internal PdfBasicFontFace DocumentFace { get; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfFontName BaseFont {
			get => new PdfFontName(dictionary.GetValue<PdfName>(BaseFontEntryInfo));
			set => dictionary[BaseFontEntryInfo] = value.ValueOrNull;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected PdfStream ToUnicodeEntry {
			get => dictionary[ToUnicodeEntryInfo] as PdfStream;
			set => dictionary[ToUnicodeEntryInfo] = value;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfFontProgram EmbeddedFontProgram => embeddedFontProgram.IsDefined ? embeddedFontProgram : (embeddedFontProgram = GetEmbeddedFontProgram());

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfToUnicodeCMap ToUnicode => toUnicode.IsDefined ? toUnicode : (toUnicode = CreateToUnicode(ToUnicodeEntry));

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal double SpaceDisplacement => spaceDisplacement.IsDefined ? spaceDisplacement : (spaceDisplacement = CalculateSpaceDisplacement());

		#endregion

		#region Methods

		internal override void Initialize() {
			Type = PdfObjectType.Font;
		}

		internal PdfUnicodeCalculator GetOrCreateUnicodeCalculator() {
			if (cachedUnicodeCalculator == null) cachedUnicodeCalculator = PdfUnicodeCalculator.Create(this, useToUnicode: true);

			return cachedUnicodeCalculator;
		}

		abstract private protected PdfFontProgram GetEmbeddedFontProgram();

		/// <summary>
		/// A missing stream yields null, and any parse exception is swallowed and also yields null;
		/// ToUnicode caches that null, so a broken stream is not parsed again.
		/// </summary>
		private static PdfToUnicodeCMap CreateToUnicode(PdfStream stream) {
			try {
				return stream?.Dictionary.GetOrCreateAttachedObject<PdfEmbeddedCMap>().ToUnicodeCMap;
			} catch {
				return null;
			}
		}

		/// <summary>
		/// Requires a ToUnicode stream whose dictionary already has a PdfEmbeddedCMap attached, as
		/// reading ToUnicode from a stream does.
		/// </summary>
		internal void SaveToUnicode() {
			((PdfEmbeddedCMap)ToUnicodeEntry.Dictionary.AttachedObject).Save();
		}

		internal void InvalidateEmbeddedFontProgram() {
			embeddedFontProgram = default;
		}

		internal void InvalidateSpaceDisplacement() {
			spaceDisplacement = default;
		}

		/// <summary>
		/// The descriptor is tried first; without a face from it, standard Type1 names map to
		/// built-in faces and other names go to the resolver with the subset prefix removed, while
		/// Type3 and other subtypes end at NullFontFace.
		/// </summary>
		internal PdfFontFace ToFace(StyleSimulations styleSimulations, bool fromEmbeddedFontProgram = false) =>
			FontDescriptor?.ToFace(styleSimulations, fromEmbeddedFontProgram)
			?? (Subtype switch {
				PdfObjectType.Type1 => BaseFont.WithoutSubsetPrefix is var a && (a.Standard != PdfStandardFontName.None) ? PdfFonts.GetStandardFontFace(a.Standard.GetName().ToString()) : PdfFontFaceResolver.Resolve(a.ToString(), styleSimulations),
				PdfObjectType.TrueType => PdfFontFaceResolver.Resolve(BaseFont.WithoutSubsetPrefix.ToString(), styleSimulations),
				PdfObjectType.Type0 => PdfFontFaceResolver.Resolve((this as PdfType0Font).DescendantFont.BaseFont.WithoutSubsetPrefix.ToString(), styleSimulations),
				_               => null,
			}) ?? PdfFonts.NullFontFace;

		private protected sealed override PdfContentResource CloneIfNeededCore(PdfDocument document) => CloneIfNeeded(document);

		internal PdfBasicFont CloneIfNeeded(PdfDocument document) {
			// Pending DocumentFace changes are accepted before the dictionary is checked or
			// copied.
			DocumentFace?.AcceptChanges();

			// When the call reports a clone for the target document, the wrapper for the cloned
			// dictionary is returned; otherwise this instance is reused.
			return PdfContentResource.VerifyOrSetOrClone(dictionary, document, keepCloned: true, out var result) ? FromDictionaryInternal((PdfDictionary)result) : this;
		}

		internal PdfBasicFont Clone(PdfCloneContext context) {
			DocumentFace?.AcceptChanges();

			return FromDictionaryInternal((PdfDictionary)context.GetOrClone(dictionary));
		}

		/// <summary>
		/// Returns null when the subtype is missing or not one of the expected ones.
		/// </summary>
		internal static PdfBasicFont FromDictionaryInternal(PdfDictionary dictionary) {
			if (dictionary.AttachedObject != null)
				return (PdfBasicFont)dictionary.AttachedObject;

			if (dictionary.GetSubtypeValue(true, false, true, expectedSubtypes) is PdfObjectType subtype) {
				switch (subtype) {
					case PdfObjectType.Type0:
						return dictionary.GetOrCreateAttachedObject<PdfType0Font>();

					case PdfObjectType.Type1:
					case PdfObjectType.MMType1:
						return dictionary.GetOrCreateAttachedObject<PdfType1Font>();

					case PdfObjectType.Type3:
						return dictionary.GetOrCreateAttachedObject<PdfType3Font>();

					case PdfObjectType.TrueType:
						return dictionary.GetOrCreateAttachedObject<PdfTrueTypeFont>();
				}
			}

			return null;
		}

		public static PdfBasicFont FromDictionary(PdfDictionary dictionary) {
			if (dictionary == null) {
				throw new ArgumentNullException(nameof(dictionary));
			}
			return FromDictionaryInternal(dictionary);
		}

		/// <summary>
		/// Gives the space width in text space units at font size 1, which is 1/1000 of glyph
		/// units. Vertical fonts use the descendant's DefaultHeight unchanged; horizontal fonts
		/// take the first nonzero of MissingWidth, AvgWidth, Ascent, MaxWidth and FontBBox width,
		/// then a quarter of it. Zero falls back to 250, and the result is scaled by 0.75. For
		/// example, with MissingWidth 0 and AvgWidth 400, the width becomes 400 × 0.25 = 100, then
		/// 75. With no descriptor, it is 250 × 0.75 = 187.5.
		/// </summary>
		private double CalculateSpaceDisplacement() {
			var textFormat = PdfTextFormatData.Initial.Clone();

			textFormat.Font = this;
			textFormat.Size = 1;

			var result = 0d;

			if (IsVerticalWritingMode) {
				result = ((PdfType0Font)this).DescendantFont.DefaultHeight;
			} else if (FontDescriptor is PdfFontDescriptor fontDescriptor) {
				result = fontDescriptor.MissingWidth;

				if (result == 0)
					result = fontDescriptor.AvgWidth;

				if (result == 0) {
					result = fontDescriptor.Ascent.GetValueOrDefault();

					if (result == 0)
						result = fontDescriptor.MaxWidth;

					if (result == 0)
						result = fontDescriptor.FontBBox?.Width ?? 0;
				}

				result *= 0.25;
			}

			if (result == 0)
				result = 250;

			result *= 0.75;

			return result;
		}
		#endregion
	}
}
