/*
 * Wraps one portfolio field dictionary. It holds the data type as the Subtype name, plus a name
 * (N), an optional order (O), visibility (V) and editability (E). Both constructors attach the
 * wrapper to its dictionary. FromBasicObject reuses an attached wrapper before creating one, so
 * reads through it give the same field object for a dictionary.
 */
using GemBox.Pdf.Objects;
using System;
using System.Diagnostics;

namespace GemBox.Pdf.Portfolios
{
	sealed class PdfPortfolioField : PdfObject
	{
		#region Constants

		#region Public

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfDictionaryEntryInfo NEntryInfo =
			new PdfDictionaryEntryInfo("N", PdfValueTypes.String, 380, PdfVersion.PDF_1_0, PdfValueOptions.Required);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfDictionaryEntryInfo OEntryInfo =
			new PdfDictionaryEntryInfo("O", PdfValueTypes.Number, 380, PdfVersion.PDF_1_0);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfDictionaryEntryInfo VEntryInfo =
			new PdfDictionaryEntryInfo("V", PdfValueTypes.Boolean, 380, PdfVersion.PDF_1_0);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PdfDictionaryEntryInfo EEntryInfo =
			new PdfDictionaryEntryInfo("E", PdfValueTypes.Boolean, 380, PdfVersion.PDF_1_0);

		#endregion

		#endregion

		#region Fields

		#region Public

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly PdfDictionary dictionary;

		#endregion

		#endregion

		#region Properties

		#region Public

		internal override PdfBasicCollection Source => dictionary;

		internal override PdfDictionary Dictionary => dictionary;

		#endregion

		#endregion

		#region Constructors

		#region Public

		/// <summary>
		/// Sets only Subtype and N. V and E stay unset, so the new field reads as visible and
		/// read-only.
		/// </summary>
		internal static PdfPortfolioField Create(PdfPortfolioFieldDataType dataType, string name) =>
			new PdfPortfolioField(PdfDictionary.Create(2))
			{
				DataType = dataType,
				Name = name
			};

		#endregion

		#region Private

		PdfPortfolioField(PdfDictionary dictionary)
		{
			this.dictionary = dictionary;
			this.dictionary.AttachedObject = this;
		}

		/// <summary>
		/// Hidden false and readOnly true both store null, so only their opposites add a V or E
		/// entry.
		/// </summary>
		internal PdfPortfolioField(string name, PdfPortfolioFieldDataType dataType, int? order, bool hidden, bool readOnly) : this(PdfDictionary.Create(5))
		{
			Name = name;
			DataType = dataType;
			Order = order;
			Hidden = hidden;
			ReadOnly = readOnly;
		}

		#endregion

		#endregion

		#region Properties

		#region Public

		public PdfPortfolioFieldDataType DataType
		{
			// A missing or unknown Subtype name reads as the enum's default value.
			get => PdfEnum.GetEnum<PdfPortfolioFieldDataType>((PdfName)dictionary[PdfDictionary.SubtypeEntryInfo]).GetValueOrDefault();
			private set => dictionary[PdfDictionary.SubtypeEntryInfo] = PdfEnum.GetName(value);
		}

		public string Name
		{
			get => dictionary[NEntryInfo].ToString();
			// Null or empty names throw, including when the constructors assign them.
			set => dictionary[NEntryInfo] = !String.IsNullOrEmpty(value) ? PdfString.Create(value) : throw new ArgumentNullException(nameof(value), "Argument cannot be null or empty.");
		}

		public int? Order
		{
			get => ((PdfInteger)dictionary[OEntryInfo])?.Value;
			set => dictionary[OEntryInfo] = PdfInteger.Create(value);
		}

		public bool Hidden
		{
			// Missing V reads as visible. Setting Hidden true writes V false, which reads back as
			// !false = true. Setting it false sets V to null, so an explicit V true reads the same
			// as no V.
			get => !(((PdfBoolean)dictionary[VEntryInfo])?.Value ?? true);
			set => dictionary[VEntryInfo] = value ? PdfBoolean.False : null;
		}

		public bool ReadOnly
		{
			// E has the opposite default: missing E reads as ReadOnly true, and only E true makes
			// the field editable. Setting ReadOnly false writes E true; setting it true sets E to
			// null.
			get => !(((PdfBoolean)dictionary[EEntryInfo])?.Value ?? false);
			set => dictionary[EEntryInfo] = value ? null : PdfBoolean.True;
		}

		#endregion

		#endregion

		#region Methods

		#region Public

		public override string ToString() => $"{Name} (DataType = {DataType}, Order = {Order}, Hidden = {Hidden}, ReadOnly = {ReadOnly}";

		#endregion

		#region Internal

		/// <summary>
		/// The attached object, when present, is cast to PdfPortfolioField, so any other attached
		/// type throws here.
		/// </summary>
		internal static PdfPortfolioField FromBasicObject(PdfBasicObject obj)
		{
			var dictionary = (PdfDictionary)obj.Direct;
			return dictionary.AttachedObject == null
				? new PdfPortfolioField(dictionary)
				: (PdfPortfolioField)dictionary.AttachedObject;
		}

		internal PdfBasicObject ToBasicObject() =>
			dictionary.IndirectOrSelf;

		#endregion

		#endregion
	}
}
