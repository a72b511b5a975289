#pragma warning disable 618

using GemBox.Pdf.Actions;
using GemBox.Pdf.Objects;



namespace GemBox.Pdf.Forms
{
	/// <summary>
	/// Represents an action that submits interactive form data to a uniform resource locator (URL).
	/// </summary>
	public sealed class PdfSubmitFormAction : PdfAction
	{
		internal static readonly PdfEntryDescriptor UrlKey;
		internal static readonly PdfEntryDescriptor FlagsKey;

		private PdfFormActionSelectedFieldCollection selectedFields;

		static PdfSubmitFormAction()
		{
			UrlKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898417161), PdfObjectType2.ActionType, 460, PdfVersion.PDF_1_0, PdfRequirement.Required, null);
			FlagsKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898150312), PdfObjectType2.Number, 460, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
			PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfSubmitFormAction>(a => new PdfSubmitFormAction(a)));
		}

		private PdfSubmitFormAction(PdfDictionary a)
			: base(a)
		{
		}

		internal static PdfSubmitFormAction Create()
		{
			PdfSubmitFormAction a = new PdfSubmitFormAction(CreateDictionary());
			a.Initialize();
			return a;
		}

		internal override void Initialize()
		{
			SetActionType(PdfActionType.SubmitForm);
		}

		/// <summary>
		/// Gets the type of the action.
		/// </summary>
		public override PdfActionType ActionType
		{
			get
			{
				return PdfActionType.SubmitForm;
			}
		}

		/// <summary>
		/// Gets or sets the URL to which the form data is submitted.
		/// </summary>
		public string Url
		{
			get
			{
				return PdfFileSpecification.GetUrl(ActionDictionary.GetEntry(UrlKey));
			}

			set
			{
				ActionDictionary.SetEntry(UrlKey, PdfFileSpecification.CreateUrl(value).GetDictionary().GetWritable(false));
			}
		}

		/// <summary>
		/// Gets or sets the exporting format of the form data.
		/// </summary>
		public PdfFormDataFormat ExportFormat
		{
			get
			{
				// The flags are checked in priority order: if several format flags are set, PDF
				// wins, then XFDF, then HTML; none set means FDF.
				if (HasFlag(PdfFlagState.SubmitPDF))
					return PdfFormDataFormat.PDF;
				if (HasFlag(PdfFlagState.XFDF))
					return PdfFormDataFormat.XFDF;
				if (HasFlag(PdfFlagState.ExportFormat))
					return PdfFormDataFormat.HTML;

				return PdfFormDataFormat.FDF;
			}

			set
			{
				// Each case sets all three format bits at once so only one format flag is ever
				// set.
				if (value != ExportFormat)
				{
					switch (value)
					{
						case PdfFormDataFormat.PDF:
							SetFlag(PdfFlagState.SubmitPDF, true);
							SetFlag(PdfFlagState.XFDF, false);
							SetFlag(PdfFlagState.ExportFormat, false);
							break;
						case PdfFormDataFormat.XFDF:
							SetFlag(PdfFlagState.SubmitPDF, false);
							SetFlag(PdfFlagState.XFDF, true);
							SetFlag(PdfFlagState.ExportFormat, false);
							break;
						case PdfFormDataFormat.HTML:
							SetFlag(PdfFlagState.SubmitPDF, false);
							SetFlag(PdfFlagState.XFDF, false);
							SetFlag(PdfFlagState.ExportFormat, true);
							break;
						case PdfFormDataFormat.FDF:
							SetFlag(PdfFlagState.SubmitPDF, false);
							SetFlag(PdfFlagState.XFDF, false);
							SetFlag(PdfFlagState.ExportFormat, false);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Gets a collection of field objects representing the fields to be submitted.
		/// </summary>
		public PdfFormActionSelectedFieldCollection SelectedFields
		{
			get
			{
				if (selectedFields == null)
					selectedFields = new PdfFormActionSelectedFieldCollection(ActionDictionary);

				return selectedFields;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to include fields that are empty in the submitted form.
		/// </summary>
		public bool IncludeEmptyFields
		{
			get
			{
				return HasFlag(PdfFlagState.IncludeNoValueFields);
			}

			set
			{
				// Skipping a write when nothing changes avoids creating a flags entry that is not
				// needed.
				if (IncludeEmptyFields != value)
					SetFlag(PdfFlagState.IncludeNoValueFields, value);
			}
		}

		private bool HasFlag(PdfFlagState a)
		{
			return EnumHelpers.HasAllFlags((int)GetFlags(ActionDictionary), (int)a);
		}

		private void SetFlag(PdfFlagState a, bool b)
		{
			SetFlags(ActionDictionary, (PdfFlagState)EnumHelpers.SetFlags((int)GetFlags(ActionDictionary), (int)a, b));
		}

		internal static PdfFlagState GetFlags(PdfDictionary a)
		{
			PdfInteger b = (PdfInteger)a.GetEntry(FlagsKey);
			if (b == null)
				return PdfFlagState.None;

			return (PdfFlagState)b.Value;
		}

		internal static void SetFlags(PdfDictionary a, PdfFlagState b)
		{
			// A value of zero removes the entry rather than storing 0; GetFlags reads a missing
			// entry back as None.
			a.SetEntry(FlagsKey, (int)b == 0 ? null : PdfInteger.Create((int)b));
		}
	}
}
