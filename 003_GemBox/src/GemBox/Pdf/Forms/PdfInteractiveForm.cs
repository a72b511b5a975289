/*
 * Wraps the form dictionary that a dictionary provider supplies and exposes its entries as typed
 * properties. The constructor attaches the AcroForm dictionary already in the document catalog, if
 * there is one. Getters go through GetProviderDictionary and fall back to a default (false, None,
 * 0 or null) when the dictionary or entry is absent. Setters go through
 * SetProviderDictionaryEntry, and several pass null to drop an entry. Fields and FieldObjects are
 * created on first use. The pending signature properties hold the state that the signature methods
 * in this partial class read and set.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Utils;

namespace GemBox.Pdf.Forms
{
	/// <summary>
	/// Represents an interactive form in PDF document.
	/// </summary>
	[SuppressMessage("Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	[SuppressMessage("Maintainability", "CA1502:AvoidExcessiveComplexity")]
	internal sealed partial class PdfInteractiveForm : PdfObject, IPdfFieldGroupOrInteractiveForm
	{
		#region Static members

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo NeedAppearancesEntryInfo = new("NeedAppearances", PdfValueTypes.Boolean, PdfVersion.PDF_1_0, valueOptions: PdfValueOptions.Optional);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo SigFlagsEntryInfo = new("SigFlags", PdfValueTypes.Number, PdfVersion.PDF_1_3, valueOptions: PdfValueOptions.Optional);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo DREntryInfo = new("DR", PdfValueTypes.Dictionary, PdfVersion.PDF_1_0, valueOptions: PdfValueOptions.Optional);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo DAEntryInfo = new("DA", PdfValueTypes.String, PdfVersion.PDF_1_0, valueOptions: PdfValueOptions.Optional);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo QEntryInfo = new("Q", PdfValueTypes.Number, PdfVersion.PDF_1_0, valueOptions: PdfValueOptions.Optional);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo XFAEntryInfo = new("XFA", PdfValueTypes.Array | PdfValueTypes.Stream, PdfVersion.PDF_1_5, valueOptions: PdfValueOptions.Optional);

		/// <summary>
		/// Fields is the only entry here marked Required, and it is internal so that FieldObjects
		/// and other types can build providers over it.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo FieldsEntryInfo = new("Fields", PdfValueTypes.Array, PdfVersion.PDF_1_0, valueOptions: PdfValueOptions.Required);

		#endregion

		#region Fields

		/// <summary>
		/// Source, Dictionary and DictionaryProvider all resolve through this provider, so the form
		/// never keeps its own dictionary reference.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly IPdfDictionaryProvider dictionaryProvider;

		/// <summary>
		/// Both collections stay null until their properties are first read.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfFieldCollection? fields;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfFieldObjectCollection? fieldObjects;

		#endregion

		#region Constructors

		internal PdfInteractiveForm(PdfDocument document, IPdfDictionaryProvider dictionaryProvider)
		{
			Document = document;
			this.dictionaryProvider = dictionaryProvider;

			// Attach already existing form dictionary from the document if present.
			if (document.CatalogDictionary.TryGetValue(PdfDocument.AcroFormEntryInfo.Key, out var value))
			{
				// Only an entry that resolves to a dictionary is attached; any other value type
				// under the AcroForm key is skipped.
				if (value.Direct is PdfDictionary providerDictionary)
					this.AttachProviderDictionary(providerDictionary);
			}
		}

		#endregion

		#region Methods

		internal override void Initialize()
		{
			// Gives a new form an empty Fields array, because that entry is required.
			FieldsEntry = PdfArray.Create();
		}

		#endregion

		#region Properties

		/// <inheritdoc/>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal override PdfBasicCollection Source => dictionaryProvider.Dictionary;
		/// <inheritdoc/>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal override PdfDictionary Dictionary => dictionaryProvider.Dictionary;
		/// <inheritdoc/>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal override IPdfDictionaryProvider DictionaryProvider => dictionaryProvider;
		/// <summary>
		/// Gets the document that owns this instance.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfDocument Document { get; }
		/// <summary>
		/// Both pending properties change only through SetPendingSignature, which sets or clears
		/// them together.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfSignatureField? PendingSignatureField { get; private set; }
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal IPdfSigner? PendingSigner { get; private set; }
		/// <summary>
		/// Gets a collection of form fields that are part of this form.
		/// </summary>
		public PdfFieldCollection Fields => fields ??= new PdfFieldCollection(this);
		/// <summary>
		/// Wraps the Fields array through an array provider keyed by FieldsEntryInfo, so the
		/// collection follows the array in the form dictionary.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfFieldObjectCollection FieldObjects => fieldObjects ??= new PdfFieldObjectCollection(this, PdfArrayProvider.Create(this, FieldsEntryInfo));

		/// <summary>
		/// Gets or sets the value of the NeedAppearances entry of the form dictionary.
		/// </summary>
		public bool NeedAppearances
		{
			// Yields false when the dictionary, the entry or its boolean is missing.
			get => this.GetProviderDictionary()?.GetValue<PdfBoolean>(NeedAppearancesEntryInfo)?.Value ?? false;
			set => this.SetProviderDictionaryEntry(NeedAppearancesEntryInfo, PdfBoolean.CreateTrueOrNull(value));
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfSignatureFlags SignatureFlags
		{
			// The stored integer is cast straight to the flags enum, and a missing entry reads as
			// None.
			get => (PdfSignatureFlags?)this.GetProviderDictionary()?.GetValue<PdfInteger>(SigFlagsEntryInfo)?.Value ?? PdfSignatureFlags.None;
			// None removes the SigFlags entry; any other combination is stored as the integer of
			// its bits.
			set => this.SetProviderDictionaryEntry(SigFlagsEntryInfo, value != PdfSignatureFlags.None ? PdfInteger.Create((int)value) : null);
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfContentResources? DefaultResources
		{
			// The DR dictionary is wrapped in a PdfContentResources attached to it, which is
			// created on first access.
			get => ((PdfDictionary?)this.GetProviderDictionary()?[DREntryInfo])?.GetOrCreateAttachedObject<PdfContentResources>();
			// Assigning null removes the DR entry.
			set => this.SetProviderDictionaryEntry(DREntryInfo, value?.Dictionary.AsSettable());
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfArray? FieldsEntry
		{
			get => this.GetProviderDictionary()?.GetValue<PdfArray>(FieldsEntryInfo);
			set => this.SetProviderDictionaryEntry(FieldsEntryInfo, value);
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfString? DAEntry
		{
			get => (PdfString?)this.GetProviderDictionary()?[DAEntryInfo];
			set => this.SetProviderDictionaryEntry(DAEntryInfo, value);
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal int? QEntry
		{
			get => this.GetProviderDictionary()?.GetValue<PdfInteger>(QEntryInfo)?.Value;
			set => this.SetProviderDictionaryEntry(QEntryInfo, PdfInteger.Create(value));
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfBasicContainer? XFAEntry
		{
			// XFA may be an array or a stream, so both are read back as PdfBasicContainer.
			get => (PdfBasicContainer?)this.GetProviderDictionary()?[XFAEntryInfo];
			set => this.SetProviderDictionaryEntry(XFAEntryInfo, value);
		}

		/// <inheritdoc/>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfFieldGroup? IPdfFieldGroupOrInteractiveForm.Parent => null;
		/// <inheritdoc/>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PdfInteractiveForm? IPdfFieldGroupOrInteractiveForm.Form => this;

		#endregion
	}
}
