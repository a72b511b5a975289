/*
 * Wraps a PDF dictionary as an ExtGState graphics state resource and exposes its entries as typed,
 * nullable accessors. Each accessor reads or writes the backing dictionary through a static entry
 * info that pairs a key with its allowed value types and PDF version. The wrapper and the
 * dictionary point at each other: the constructor sets the dictionary's AttachedObject,
 * FromDictionary reuses a wrapper that is already attached, and the static constructor registers a
 * factory so the collection layer can build wrappers for dictionaries. One group of entries is
 * treated as color entries, so callers can test for them or clone the state without them.
 * CloneIfNeeded ties the state to a document and returns either this instance or a wrapper around
 * a clone.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Content
{
	/// <summary>
	/// Holds no state of its own beyond the backing dictionary, so two wrappers over the same
	/// dictionary would see the same values.
	/// </summary>
	internal sealed class PdfGraphicsState : PdfContentResource
	{
		internal override PdfBasicCollection Source => this.dictionary;
		internal override PdfDictionary Dictionary => this.dictionary;
		internal override PdfObjectType Type
		{

			// The type is read and written through the base helpers, with ExtGState as the type
			// value passed to them.
			get => this.GetTypeValue(false, PdfObjectType.ExtGState);
			set => this.SetTypeValue(value, false, PdfObjectType.ExtGState);
		}

		#region Construction

		/// <summary>
		/// Starts from an empty dictionary; the constructor attaches the new wrapper to it, so
		/// later lookups through FromDictionary return this same instance.
		/// </summary>
		internal static PdfGraphicsState Create()
		{
			var dictionary = PdfDictionary.Create();

			return new PdfGraphicsState(dictionary);
		}

		/// <summary>
		/// Reuses the wrapper already attached to the dictionary, so repeated calls for one
		/// dictionary yield one instance; a new wrapper is built only when nothing is attached. The
		/// cast throws if an object of another type is attached.
		/// </summary>
		private static PdfGraphicsState FromDictionary(PdfDictionary dictionary)
			=> (PdfGraphicsState) dictionary.AttachedObject ?? new PdfGraphicsState(dictionary);

		#endregion

		#region Entries

		// General Graphics State Entries

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo LWEntryInfo
			= new PdfDictionaryEntryInfo("LW", PdfValueTypes.Number, 136, PdfVersion.PDF_1_3, PdfValueOptions.Optional);

		/// <summary>
		/// Each entry info is the index the property accessors use on the dictionary, instead of a
		/// raw name, so the key and its allowed value types are defined in one place.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo LCEntryInfo
			= new PdfDictionaryEntryInfo("LC", PdfValueTypes.Number, 136, PdfVersion.PDF_1_3, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo LJEntryInfo
			= new PdfDictionaryEntryInfo("LJ", PdfValueTypes.Number, 136, PdfVersion.PDF_1_3, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo MLEntryInfo
			= new PdfDictionaryEntryInfo("ML", PdfValueTypes.Number, 136, PdfVersion.PDF_1_3, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo DEntryInfo
			= new PdfDictionaryEntryInfo("D", PdfValueTypes.Array, 136, PdfVersion.PDF_1_3, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo RIEntryInfo
			= new PdfDictionaryEntryInfo("RI", PdfValueTypes.Name, 136, PdfVersion.PDF_1_3, PdfValueOptions.Optional);

		// Special Graphics State Entries

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo OPEntryInfo
			= new PdfDictionaryEntryInfo("OP", PdfValueTypes.Boolean, 137, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		/// <summary>
		/// PDF names are case-sensitive, so "op" and "OP" are separate keys with separate
		/// properties.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo opEntryInfo
			= new PdfDictionaryEntryInfo("op", PdfValueTypes.Boolean, 137, PdfVersion.PDF_1_3, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo OPMEntryInfo
			= new PdfDictionaryEntryInfo("OPM", PdfValueTypes.Number, 137, PdfVersion.PDF_1_3, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo FontEntryInfo
			= new PdfDictionaryEntryInfo("Font", PdfValueTypes.Array, 137, PdfVersion.PDF_1_3, PdfValueOptions.Optional);

		/// <summary>
		/// BG accepts only a dictionary or stream, while BG2 also accepts a name, which is why
		/// their properties below have different types.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo BGEntryInfo
			= new PdfDictionaryEntryInfo("BG", PdfValueTypes.Dictionary | PdfValueTypes.Stream, 137, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo BG2EntryInfo
			= new PdfDictionaryEntryInfo("BG2", PdfValueTypes.Name | PdfValueTypes.Dictionary | PdfValueTypes.Stream, 137, PdfVersion.PDF_1_3, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo UCREntryInfo
			= new PdfDictionaryEntryInfo("UCR", PdfValueTypes.Dictionary | PdfValueTypes.Stream, 137, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo UCR2EntryInfo
			= new PdfDictionaryEntryInfo("UCR2", PdfValueTypes.Name | PdfValueTypes.Dictionary | PdfValueTypes.Stream, 137, PdfVersion.PDF_1_3, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo TREntryInfo
			= new PdfDictionaryEntryInfo("TR", PdfValueTypes.Name | PdfValueTypes.Array | PdfValueTypes.Dictionary | PdfValueTypes.Stream, 137, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo TR2EntryInfo
			= new PdfDictionaryEntryInfo("TR2", PdfValueTypes.Name | PdfValueTypes.Array | PdfValueTypes.Dictionary | PdfValueTypes.Stream, 137, PdfVersion.PDF_1_3, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo HTEntryInfo
			= new PdfDictionaryEntryInfo("HT", PdfValueTypes.Name | PdfValueTypes.Dictionary | PdfValueTypes.Stream, 137, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo FLEntryInfo
			= new PdfDictionaryEntryInfo("FL", PdfValueTypes.Number, 137, PdfVersion.PDF_1_3, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo SMEntryInfo
			= new PdfDictionaryEntryInfo("SM", PdfValueTypes.Number, 137, PdfVersion.PDF_1_3, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo SAEntryInfo
			= new PdfDictionaryEntryInfo("SA", PdfValueTypes.Boolean, 138, PdfVersion.PDF_1_0, PdfValueOptions.Optional);

		// Transparency Graphics State Entries

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo BMEntryInfo
			= new PdfDictionaryEntryInfo("BM", PdfValueTypes.Name | PdfValueTypes.Array, 138, PdfVersion.PDF_1_4, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo SMaskEntryInfo
			= new PdfDictionaryEntryInfo("SMask", PdfValueTypes.Name | PdfValueTypes.Dictionary, 138, PdfVersion.PDF_1_4, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo CAEntryInfo
			= new PdfDictionaryEntryInfo("CA", PdfValueTypes.Number, 138, PdfVersion.PDF_1_4, PdfValueOptions.Optional);

		/// <summary>
		/// Separate from CA only by case; each has its own key and property.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo caEntryInfo
			= new PdfDictionaryEntryInfo("ca", PdfValueTypes.Number, 138, PdfVersion.PDF_1_4, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo AISEntryInfo
			= new PdfDictionaryEntryInfo("AIS", PdfValueTypes.Boolean, 138, PdfVersion.PDF_1_4, PdfValueOptions.Optional);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo TKEntryInfo
			= new PdfDictionaryEntryInfo("TK", PdfValueTypes.Boolean, 138, PdfVersion.PDF_1_4, PdfValueOptions.Optional);

		// Extensions

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo UseBlackPTCompEntryInfo
			= new PdfDictionaryEntryInfo("UseBlackPTComp", PdfValueTypes.Name, 0, PdfVersion.PDF_2_0, PdfValueOptions.Optional);

		/// <summary>
		/// The two extension entries are marked PDF 2.0, and both are also members of the color
		/// entry set below.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo HTOEntryInfo
			= new PdfDictionaryEntryInfo("HTO", PdfValueTypes.Array, 0, PdfVersion.PDF_2_0, PdfValueOptions.Optional);

		#endregion

		#region Fields

		/// <summary>
		/// Ten entries count as color entries; line and transparency entries are not included.
		/// ToDictionary keys them by entry key and throws on a duplicate key, so each entry may
		/// appear only once. HasColorEntry and CloneWithoutColorEntries both depend on this set.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly IDictionary<PdfName, PdfDictionaryEntryInfo> ColorEntryInfos =
			new PdfDictionaryEntryInfo[]
			{
				PdfGraphicsState.RIEntryInfo,
				PdfGraphicsState.BGEntryInfo,
				PdfGraphicsState.BG2EntryInfo,
				PdfGraphicsState.UCREntryInfo,
				PdfGraphicsState.UCR2EntryInfo,
				PdfGraphicsState.TREntryInfo,
				PdfGraphicsState.TR2EntryInfo,
				PdfGraphicsState.HTEntryInfo,
				PdfGraphicsState.UseBlackPTCompEntryInfo,
				PdfGraphicsState.HTOEntryInfo
			}.ToDictionary(entryInfo => entryInfo.Key);

		/// <summary>
		/// Backing store for every property; values are never cached, so changes made through other
		/// references to this dictionary are seen at once.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly PdfDictionary dictionary;

		#endregion

		#region Constructors

		/// <summary>
		/// Registering the factory lets the collection layer create a PdfGraphicsState for a
		/// dictionary; the registration runs once, before the type is first used.
		/// </summary>
		static PdfGraphicsState()
			=> PdfBasicCollection.RegisterAttachedObjectFactory(
				PdfObjectFactory.FromDictionary<PdfGraphicsState>(dictionary => new PdfGraphicsState(dictionary)));

		private PdfGraphicsState(PdfDictionary dictionary)
		{
			this.dictionary = dictionary;
			// This back-reference is what FromDictionary reads; building a second wrapper for the
			// same dictionary would replace the link.
			this.dictionary.AttachedObject = this;
		}

		#endregion

		#region Properties

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool HasColorEntry
		{
			get
			{
				// Any stops at the first present entry. For example, a state with only LW and RI
				// returns true because RI is in the set, while a state with only LW and CA returns
				// false.
				return PdfGraphicsState.ColorEntryInfos.Values.Any(
					entryInfo => this.dictionary[entryInfo] != null);
			}
		}

		#endregion

		/// <summary>
		/// Copies the dictionary, keeping only keys that are not in the color set, and passes
		/// indirect references through with the identity mapping. For example, a state with LW, RI
		/// and CA clones to one with LW and CA. The result is a new wrapper attached to the copied
		/// dictionary.
		/// </summary>
		internal PdfGraphicsState CloneWithoutColorEntries()
			=> new PdfGraphicsState(this.dictionary.Clone(
				indirect => indirect, key => !PdfGraphicsState.ColorEntryInfos.ContainsKey(key)));

		#region General Graphics State

		public double? LW
		{

			// A missing entry gives null; a value that is present but not a PdfNumber makes the
			// direct cast throw.
			get => ((PdfNumber) this.dictionary[PdfGraphicsState.LWEntryInfo])?.Value;
			set => this.dictionary[PdfGraphicsState.LWEntryInfo] = PdfNumber.Create(value);
		}

		public PdfLineCap? LC
		{

			// The stored integer is cast straight to the enum, so integers outside the enum's
			// named values pass through unchecked. The setter stores the enum's integer, or null
			// when no value is given.
			get => (PdfLineCap?) this.dictionary.GetValue<PdfInteger>(PdfGraphicsState.LCEntryInfo)?.Value;
			set => this.dictionary[PdfGraphicsState.LCEntryInfo] = value.HasValue ? PdfInteger.Create((int) value.Value) : null;
		}

		public PdfLineJoin? LJ
		{

			get => (PdfLineJoin?) this.dictionary.GetValue<PdfInteger>(PdfGraphicsState.LJEntryInfo)?.Value;
			set => this.dictionary[PdfGraphicsState.LJEntryInfo] = value.HasValue ? PdfInteger.Create((int) value.Value) : null;
		}

		public double? ML
		{

			get => ((PdfNumber) this.dictionary[PdfGraphicsState.MLEntryInfo])?.Value;
			set => this.dictionary[PdfGraphicsState.MLEntryInfo] = PdfNumber.Create(value);
		}

		public PdfLineDashPattern? D
		{

			get {
				// The entry is expected to be a two-element array of a dash array and a phase,
				// with both elements resolved through Direct.
				var array = (PdfArray) this.dictionary[PdfGraphicsState.DEntryInfo];
				
				return array == null
					? (PdfLineDashPattern?) null
					: PdfLineDashPattern.FromArray((PdfArray) array[0].Direct, ((PdfNumber) array[1].Direct).Value);
			}
			set {
				PdfArray array = null;
				
				// A null value leaves the array null, so the entry is set to null. When ToArray
				// returns null, an empty array is written instead, which gives a solid line as [[]
				// phase].
				if (value is PdfLineDashPattern pattern) {
					array = PdfArray.Create(2);
					array.Add(pattern.ToArray() ?? PdfArray.Create());
					array.Add(PdfNumber.Create(pattern.Phase));
				}
				
				this.dictionary[PdfGraphicsState.DEntryInfo] = array;
			}
		}

		public PdfColorRenderingIntent? RI
		{

			get {
				var name = (PdfName) this.dictionary[PdfGraphicsState.RIEntryInfo];
				
				// The stored name is wrapped in the intent type; the setter writes the wrapped
				// name back, or null when no value is given.
				return name == null ? (PdfColorRenderingIntent?) null : new PdfColorRenderingIntent(name);
			}
			set => this.dictionary[PdfGraphicsState.RIEntryInfo] = value?.Value;
		}

		#endregion

		#region Special Graphics State

		public bool? OP
		{

			get => ((PdfBoolean) this.dictionary[PdfGraphicsState.OPEntryInfo])?.Value;
			set => this.dictionary[PdfGraphicsState.OPEntryInfo] = PdfBoolean.Create(value);
		}

		public bool? op
		{

			get => ((PdfBoolean) this.dictionary[PdfGraphicsState.opEntryInfo])?.Value;
			set => this.dictionary[PdfGraphicsState.opEntryInfo] = PdfBoolean.Create(value);
		}

		public int? OPM
		{

			// Read through GetValue<PdfInteger>, so the value is an integer, unlike the
			// double-valued number entries.
			get => this.dictionary.GetValue<PdfInteger>(PdfGraphicsState.OPMEntryInfo)?.Value;
			set => this.dictionary[PdfGraphicsState.OPMEntryInfo] = PdfInteger.Create(value);
		}

		/// <summary>
		/// Returns false with a null font and NaN size when the entry is absent. Otherwise element
		/// 0 must be an indirect reference to the font dictionary, because it is cast directly, and
		/// element 1 is the size. For example, [fontRef 12] yields that font with a size of 12.
		/// </summary>
		public bool GetFont(out PdfBasicFont font, out double size)
		{
			var array = (PdfArray) this.dictionary[PdfGraphicsState.FontEntryInfo];
			
			if (array != null) {
				font = PdfBasicFont.FromDictionaryInternal((PdfDictionary) ((PdfIndirectObject) array[0]).Value);
				size = ((PdfNumber) array[1].Direct).Value;
				return true;
			}
			else {
				font = null;
				size = double.NaN;
				return false;
			}
		}

		public void SetFont(PdfBasicFont font, double size)
		{
			PdfArray array = null;
			
			if (font != null) {
				array = PdfArray.Create(2);
				// Reuses the font dictionary's existing indirect object, or wraps the dictionary
				// in a new one, so element 0 is always the indirect reference that GetFont
				// expects.
				array.Add(font.Dictionary.Indirect ?? PdfIndirectObject.Create(font.Dictionary));
				array.Add(PdfNumber.Create(size));
			}
			
			// A null font sets the entry to null and ignores the size.
			this.dictionary[PdfGraphicsState.FontEntryInfo] = array;
		}

		public PdfBasicContainer BG
		{
			// The cast to PdfBasicContainer matches the dictionary-or-stream types allowed for BG.
			// The setter passes the value through AsSettable with false, while the name-accepting
			// entries use the parameterless form.
			get => (PdfBasicContainer) this.dictionary[PdfGraphicsState.BGEntryInfo];
			set => this.dictionary[PdfGraphicsState.BGEntryInfo] = value?.AsSettable(false);
		}

		public PdfBasicObject BG2
		{
			// Typed as PdfBasicObject because BG2 can also hold a name, so callers must check the
			// actual type themselves.
			get => this.dictionary[PdfGraphicsState.BG2EntryInfo];
			set => this.dictionary[PdfGraphicsState.BG2EntryInfo] = value?.AsSettable();
		}

		public PdfBasicContainer UCR
		{
			get => (PdfBasicContainer) this.dictionary[PdfGraphicsState.UCREntryInfo];
			set => this.dictionary[PdfGraphicsState.UCREntryInfo] = value?.AsSettable(false);
		}

		public PdfBasicObject UCR2
		{
			get => this.dictionary[PdfGraphicsState.UCR2EntryInfo];
			set => this.dictionary[PdfGraphicsState.UCR2EntryInfo] = value?.AsSettable();
		}

		public PdfBasicObject TR
		{
			// TR may be a name, array, dictionary or stream, so it is exposed as an untyped
			// object.
			get => this.dictionary[PdfGraphicsState.TREntryInfo];
			set => this.dictionary[PdfGraphicsState.TREntryInfo] = value?.AsSettable();
		}

		public PdfBasicObject TR2
		{
			get => this.dictionary[PdfGraphicsState.TR2EntryInfo];
			set => this.dictionary[PdfGraphicsState.TR2EntryInfo] = value?.AsSettable();
		}

		public PdfBasicObject HT
		{
			get => this.dictionary[PdfGraphicsState.HTEntryInfo];
			set => this.dictionary[PdfGraphicsState.HTEntryInfo] = value?.AsSettable();
		}

		public double? FL
		{

			get => ((PdfNumber) this.dictionary[PdfGraphicsState.FLEntryInfo])?.Value;
			set => this.dictionary[PdfGraphicsState.FLEntryInfo] = PdfNumber.Create(value);
		}

		public double? SM
		{

			get => ((PdfNumber) this.dictionary[PdfGraphicsState.SMEntryInfo])?.Value;
			set => this.dictionary[PdfGraphicsState.SMEntryInfo] = PdfNumber.Create(value);
		}

		public bool? SA
		{

			get => ((PdfBoolean) this.dictionary[PdfGraphicsState.SAEntryInfo])?.Value;
			set => this.dictionary[PdfGraphicsState.SAEntryInfo] = PdfBoolean.Create(value);
		}

		#endregion

		#region Transparency

		public PdfBasicObject BM
		{
			// The blend mode may be a name or an array, so it is returned as stored, without
			// conversion.
			get => this.dictionary[PdfGraphicsState.BMEntryInfo];
			set => this.dictionary[PdfGraphicsState.BMEntryInfo] = value?.AsSettable();
		}

		public PdfBasicObject SMask
		{
			// Returned as stored because SMask may be a name or a dictionary.
			get => this.dictionary[PdfGraphicsState.SMaskEntryInfo];
			set => this.dictionary[PdfGraphicsState.SMaskEntryInfo] = value?.AsSettable();
		}

		public double? CA
		{

			// CA and ca are the stroking and nonstroking alpha values; each is stored as a plain
			// number.
			get => ((PdfNumber) this.dictionary[PdfGraphicsState.CAEntryInfo])?.Value;
			set => this.dictionary[PdfGraphicsState.CAEntryInfo] = PdfNumber.Create(value);
		}

		public double? ca
		{

			get => ((PdfNumber) this.dictionary[PdfGraphicsState.caEntryInfo])?.Value;
			set => this.dictionary[PdfGraphicsState.caEntryInfo] = PdfNumber.Create(value);
		}

		public bool? AIS
		{

			get => ((PdfBoolean) this.dictionary[PdfGraphicsState.AISEntryInfo])?.Value;
			set => this.dictionary[PdfGraphicsState.AISEntryInfo] = PdfBoolean.Create(value);
		}

		public bool? TK
		{

			get => ((PdfBoolean) this.dictionary[PdfGraphicsState.TKEntryInfo])?.Value;
			set => this.dictionary[PdfGraphicsState.TKEntryInfo] = PdfBoolean.Create(value);
		}

		#endregion

		#region PDF 2.0 Extensions

		public PdfName UseBlackPTComp
		{
			// Unlike the other object-valued entries, the name is stored as given, without
			// AsSettable.
			get => (PdfName) this.dictionary[PdfGraphicsState.UseBlackPTCompEntryInfo];
			set => this.dictionary[PdfGraphicsState.UseBlackPTCompEntryInfo] = value;
		}

		public PdfPoint? HTO
		{
			get {
				var array = (PdfArray) this.dictionary[PdfGraphicsState.HTOEntryInfo];
				
				// Both elements are cast directly to PdfNumber, so they must be direct numbers.
				// For example, [10 20] yields the point (10, 20).
				return array == null
					? (PdfPoint?) null
					: new PdfPoint(((PdfNumber) array[0]).Value, ((PdfNumber) array[1]).Value);
			}
			set {
				PdfArray array = null;
				
				// A null value leaves the array null, so the entry is set to null; otherwise X and
				// Y are written in that order.
				if (value != null) {
					array = PdfArray.Create(2);
					array.Add(PdfNumber.Create(value.Value.X));
					array.Add(PdfNumber.Create(value.Value.Y));
				}
				
				this.dictionary[PdfGraphicsState.HTOEntryInfo] = array;
			}
		}

		#endregion

		/// <summary>
		/// Routes the base class's virtual clone hook to the typed CloneIfNeeded, so both paths
		/// share one implementation.
		/// </summary>
		private protected sealed override PdfContentResource CloneIfNeededCore(PdfDocument document)
			=> this.CloneIfNeeded(document);

		/// <summary>
		/// When VerifyOrSetOrClone reports that it produced a clone, the cloned dictionary is
		/// wrapped through FromDictionary, which reuses a wrapper if one is already attached.
		/// Otherwise this instance is returned unchanged.
		/// </summary>
		internal PdfGraphicsState CloneIfNeeded(PdfDocument document)
			=> PdfContentResource.VerifyOrSetOrClone(this.dictionary, document, true, out var clone)
				? PdfGraphicsState.FromDictionary((PdfDictionary) clone)
				: this;
	}
}
