/*
 * Wraps a submit-form action dictionary. The target URL is stored under F as a URL file
 * specification. The export format and the empty-fields option are bits within the single Flags
 * integer. The static GetFlags and SetFlags read and write that entry on any action dictionary,
 * and the private GetFlag and SetFlag build single-bit access on top of them. SelectedFields is
 * created on first access over the same dictionary.
 */
namespace GemBox.Pdf.Forms;

using GemBox.Pdf.Actions;
using GemBox.Pdf.General;
using GemBox.Pdf.Objects;
using System.Diagnostics;

public sealed class PdfSubmitFormAction : PdfAction
{
	#region Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfDictionaryPropertyDescriptor FileProperty = new("F", PdfObjectType.FileSpecification, 460, PdfVersion.PDF_1_0, PdfDictionaryPropertyRequirement.Required, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfDictionaryPropertyDescriptor FlagsProperty = new("Flags", PdfObjectType.Number, 460, PdfVersion.PDF_1_0, PdfDictionaryPropertyRequirement.Optional, null);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfFormActionSelectedFieldCollection? selectedFields;

	#endregion


	#region Constructors

	static PdfSubmitFormAction()
	{
		PdfBasicCollection.RegisterFactory(PdfCollectionFactory.Create<PdfSubmitFormAction>(source => new PdfSubmitFormAction(source)));
	}

	private PdfSubmitFormAction(PdfDictionary source) : base(source)
	{
	}

	#endregion


	#region Internal methods

	internal static PdfSubmitFormAction Create()
	{
		var action = new PdfSubmitFormAction(PdfAction.Create());
		action.Initialize();
		return action;
	}

	internal override void Initialize() =>
		ActionInitialize(PdfActionType.SubmitForm);

	#endregion


	#region Public properties

	public override PdfActionType ActionType => PdfActionType.SubmitForm;

	public string Url
	{
		get => new PdfUrlFileSpecification(Source.Get(FileProperty)).Url;
		// Stores a deep clone of the newly created specification's dictionary under F.
		set => Source.Set(FileProperty, PdfUrlFileSpecification.Create(value).Source.Clone(true));
	}

	public PdfFormDataFormat ExportFormat
	{
		get
		{
			// The checks run in priority order: SubmitPDF wins over XFDF, which wins over
			// ExportFormat, and when none of them is set the format is FDF.
			if (GetFlag(PdfFormActionFlags.SubmitPDF))
				return PdfFormDataFormat.PDF;

			if (GetFlag(PdfFormActionFlags.XFDF))
				return PdfFormDataFormat.XFDF;

			if (GetFlag(PdfFormActionFlags.ExportFormat))
				return PdfFormDataFormat.HTML;

			return PdfFormDataFormat.FDF;
		}
		set
		{
			// Returns without writing when the format is unchanged.
			if (value == ExportFormat)
				return;

			// Each case writes all three bits, so at most one of them stays set afterwards; a
			// value outside these four cases leaves the flags untouched.
			switch (value)
			{
				case PdfFormDataFormat.FDF:
					SetFlag(PdfFormActionFlags.SubmitPDF, false);
					SetFlag(PdfFormActionFlags.XFDF, false);
					SetFlag(PdfFormActionFlags.ExportFormat, false);
					break;
				case PdfFormDataFormat.XFDF:
					SetFlag(PdfFormActionFlags.SubmitPDF, false);
					SetFlag(PdfFormActionFlags.XFDF, true);
					SetFlag(PdfFormActionFlags.ExportFormat, false);
					break;
				case PdfFormDataFormat.PDF:
					SetFlag(PdfFormActionFlags.SubmitPDF, true);
					SetFlag(PdfFormActionFlags.XFDF, false);
					SetFlag(PdfFormActionFlags.ExportFormat, false);
					break;
				case PdfFormDataFormat.HTML:
					SetFlag(PdfFormActionFlags.SubmitPDF, false);
					SetFlag(PdfFormActionFlags.XFDF, false);
					SetFlag(PdfFormActionFlags.ExportFormat, true);
					break;
			}
		}
	}

	/// <summary>
	/// Gets the collection of selected fields.
	/// </summary>
	public PdfFormActionSelectedFieldCollection SelectedFields => selectedFields ??= new(Source);

	public bool IncludeEmptyFields
	{
		get => GetFlag(PdfFormActionFlags.IncludeNoValueFields);
		// Writes only on change, so reading and re-setting the same value never adds a Flags
		// entry.
		set { if (IncludeEmptyFields != value) SetFlag(PdfFormActionFlags.IncludeNoValueFields, value); }
	}

	#endregion


	#region Private methods

	private bool GetFlag(PdfFormActionFlags flag) => (GetFlags(Source) & flag) == flag;

	/// <summary>
	/// Clears the bit, then ORs it back only when value is true, so all other bits stay as they
	/// were.
	/// </summary>
	private void SetFlag(PdfFormActionFlags flag, bool value) => SetFlags(Source, GetFlags(Source) & ~flag | (value ? flag : 0));

	#endregion


	#region Internal methods

	internal static PdfFormActionFlags GetFlags(PdfDictionary actionSource)
	{
		var flags = (PdfInteger?)actionSource.Get(FlagsProperty);
		// A missing Flags entry reads as None.
		if (flags == null)
			return PdfFormActionFlags.None;

		return (PdfFormActionFlags)flags.Value;
	}

	internal static void SetFlags(PdfDictionary actionSource, PdfFormActionFlags value) =>
		actionSource.Set(FlagsProperty, value == PdfFormActionFlags.None ? null : PdfInteger.Create((int)value));

	#endregion
}
