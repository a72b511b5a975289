using System;
using GemBox.Pdf.Actions;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
	/// <summary>
	/// Represents the submit form action that sends the data of the <see cref="T:GemBox.Pdf.Forms.PdfInteractiveForm" /> to a specified URL.
	/// </summary>
	/// <remarks>
	/// Represents the <c>Action</c> value of <c>/SubmitForm</c> which is interpreted by the viewer from which the form is submitted.
	/// <para>If you need to implement custom logic, retrieve the exported form data, at the desired endpoint, using the <a href="https://helpx.adobe.com/acrobat/using/forms.html#form-data-format">Adobe form data export format</a> which you can then parse.</para>
	/// </remarks>
	public sealed class PdfSubmitFormAction : PdfAction
	{
		/// <summary>
		/// F is required and is stored as a file specification, so Url converts through
		/// PdfFileSpecification in both directions.
		/// </summary>
		private static readonly EntryEnforcer UrlEnforcer = new EntryEnforcer("F", PdfMemberType.FileSpecification, 460, PdfVersion.PDF_1_0, Presence.Required, null);
		private static readonly EntryEnforcer FlagsEnforcer = new EntryEnforcer("Flags", PdfMemberType.Number, 460, PdfVersion.PDF_1_0, Presence.Optional, null);

		private PdfFormActionSelectedFieldCollection fields;

		static PdfSubmitFormAction()
		{
			PdfBasicCollection.RegisterMapping(DictionaryMapping.Create<PdfSubmitFormAction>(p => new PdfSubmitFormAction(p)));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:GemBox.Pdf.Forms.PdfSubmitFormAction" /> class.
		/// </summary>
		private PdfSubmitFormAction(PdfDictionary dictionary)
			: base(dictionary)
		{
		}

		/// <summary>
		/// Creates a new submit form action with an initialized underlying dictionary.
		/// </summary>
		internal static PdfSubmitFormAction Create()
		{
			var result = new PdfSubmitFormAction(PdfAction.CreateActionDictionary());
			result.InitDictionary();

			return result;
		}

		/// <summary>
		/// Sets the initial default values to the underlying dictionary that are needed for simplified form creation.
		/// </summary>
		internal override void InitDictionary()
		{
			InitDictionaryBase(PdfActionType.SubmitForm);
		}

		/// <summary>
		/// Gets the action type of this action.
		/// </summary>
		/// <value>
		/// <see cref="T:GemBox.Pdf.Actions.PdfActionType" />.<see cref="T:GemBox.Pdf.Actions.PdfActionType.SubmitForm" />
		/// </value>
		public override PdfActionType ActionType
		{
			get { return PdfActionType.SubmitForm; }
		}

		/// <summary>
		/// Gets or sets the absolute URL of the script at the Web server that will process the submission.
		/// </summary>
		/// <value>
		/// The URL of the script.
		/// </value>
		public string Url
		{
			get { return PdfFileSpecification.GetFilePath(this.NativeObject.GetItemAsDirect(PdfSubmitFormAction.UrlEnforcer)); }
			// The specification is stored without becoming an indirect object, so it lives inside
			// this action dictionary.
			set { this.NativeObject.SetItem(PdfSubmitFormAction.UrlEnforcer, PdfFileSpecification.Create(value).GetNativeObject().ToBasicObject(false)); }
		}

		/// <summary>
		/// Gets or sets the data format export used when generating the <see cref="T:GemBox.Pdf.Forms.PdfFormData" />.
		/// </summary>
		/// <value>
		/// The <see cref="T:GemBox.Pdf.Forms.PdfFormDataFormat" /> value specifying the changed <see cref="P:GemBox.Pdf.Forms.PdfFormData.Format" /> property value.
		/// </value>
		/// <remarks>
		/// <para>Default value is <see cref="F:GemBox.Pdf.Forms.PdfFormDataFormat.FDF" />.</para>
		/// <para>
		/// <list type="table">
		/// <listheader>
		/// <term>Value</term>
		/// <description>Result</description>
		/// </listheader>
		/// <item>
		/// <term><see cref="F:GemBox.Pdf.Forms.PdfFormDataFormat.FDF" />.</term>
		/// <description>Submit as FDF.</description>
		/// </item>
		/// <item>
		/// <term><see cref="F:GemBox.Pdf.Forms.PdfFormDataFormat.XFDF" />.</term>
		/// <description>Submit as XFDF.</description>
		/// </item>
		/// <item>
		/// <term><see cref="F:GemBox.Pdf.Forms.PdfFormDataFormat.HTML" /></term>
		/// <description>Submit as HTML form.</description>
		/// </item>
		/// <item>
		/// <term><see cref="F:GemBox.Pdf.Forms.PdfFormDataFormat.PDF" /></term>
		/// <description>Submit the entire document as PDF form.</description>
		/// </item>
		/// </list>
		/// </para>
		/// </remarks>
		/// <seealso cref="F:GemBox.Pdf.Forms.PdfFormDataFormat.FDF" />
		/// <seealso cref="F:GemBox.Pdf.Forms.PdfFormDataFormat.XFDF" />
		/// <seealso cref="F:GemBox.Pdf.Forms.PdfFormDataFormat.HTML" />
		/// <seealso cref="F:GemBox.Pdf.Forms.PdfFormDataFormat.PDF" />
		public PdfFormDataFormat ExportFormat
		{
			get
			{
				// The flags are checked in priority order: SubmitPDF wins over XFDF, which wins
				// over the HTML export flag. With no flag set, the format is FDF. A file with
				// several flags set reads as the highest-priority one.
				if (GetFlags(FormFlags.SubmitPDF))
					return PdfFormDataFormat.PDF;

				if (GetFlags(FormFlags.XFDF))
					return PdfFormDataFormat.XFDF;

				if (GetFlags(FormFlags.ExportFormat))
					return PdfFormDataFormat.HTML;

				return PdfFormDataFormat.FDF;
			}
			set
			{
				// Flags are changed only when the resolved format differs. Each branch sets all
				// three flags, so exactly one format flag, or none for FDF, remains afterwards.
				if (value != this.ExportFormat)
				{
					switch (value)
					{
						case PdfFormDataFormat.FDF:
							SetFlags(FormFlags.SubmitPDF, false);
							SetFlags(FormFlags.XFDF, false);
							SetFlags(FormFlags.ExportFormat, false);
							break;

						case PdfFormDataFormat.PDF:
							SetFlags(FormFlags.SubmitPDF, true);
							SetFlags(FormFlags.XFDF, false);
							SetFlags(FormFlags.ExportFormat, false);
							break;

						case PdfFormDataFormat.XFDF:
							SetFlags(FormFlags.SubmitPDF, false);
							SetFlags(FormFlags.XFDF, true);
							SetFlags(FormFlags.ExportFormat, false);
							break;

						case PdfFormDataFormat.HTML:
							SetFlags(FormFlags.SubmitPDF, false);
							SetFlags(FormFlags.XFDF, false);
							SetFlags(FormFlags.ExportFormat, true);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Gets the selected <see cref="P:GemBox.Pdf.Forms.PdfField.Name" /> values of the form fields that are submitted.
		/// <para>
		/// All the fields are included by default when the collection is empty.
		/// </para>
		/// </summary>
		/// <remarks>
		/// <para>
		/// If the form field is a child in the hierarchy, the fully qualified field name in the form at the time the <see cref="T:GemBox.Pdf.Forms.PdfFormData" /> is generated should be used.
		/// </para>
		/// <note>The type of the form field can be retrieved with the <see cref="P:GemBox.Pdf.Forms.PdfField.FieldType" /> property.</note>
		/// </remarks>
		public PdfFormActionSelectedFieldCollection SelectedFields
		{
			// Created once over the same dictionary, so all callers see one shared collection.
			get { return this.fields ?? (this.fields = new PdfFormActionSelectedFieldCollection(this.NativeObject)); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to include all form fields which have no <see cref="P:GemBox.Pdf.Forms.PdfField.Value" /> in the exported <see cref="T:GemBox.Pdf.Forms.PdfFormData" />.
		/// <para>
		/// Default value is <c>false</c>, meaning the <see cref="T:GemBox.Pdf.Forms.PdfFormData" /> will not include any form fields that have no <see cref="P:GemBox.Pdf.Forms.PdfField.Value" />.
		/// </para>
		/// </summary>
		/// <value>
		/// <c>true</c> to include fields that have no <see cref="P:GemBox.Pdf.Forms.PdfField.Value" />; otherwise, <c>false</c>.
		/// </value>
		public bool IncludeEmptyFields
		{
			get { return GetFlags(FormFlags.IncludeNoValueFields); }
			set
			{
				// The check skips writing when the value is unchanged, so reading a file and
				// setting the same value leaves the dictionary as it was.
				if (this.IncludeEmptyFields != value)
					this.SetFlags(FormFlags.IncludeNoValueFields, value);
			}
		}

		private bool GetFlags(FormFlags flags)
		{
			return NumericFlagsHelper.HasEnum((int)PdfSubmitFormAction.GetSubmitFormFlags(this.NativeObject), (int)flags);
		}

		private void SetFlags(FormFlags flags, bool value)
		{
			// Reads the whole flag word, changes one bit and writes it back, so other bits,
			// including ones this class does not know, are kept.
			PdfSubmitFormAction.SetSubmitFormFlags(this.NativeObject, (FormFlags)NumericFlagsHelper.SetEnum((int)PdfSubmitFormAction.GetSubmitFormFlags(this.NativeObject), (int)flags, value));
		}

		/// <summary>
		/// Gets the submit form flags from the specified dictionary.
		/// </summary>
		/// <param name="dictionary">The dictionary.</param>
		/// <returns>The submit form flags value.</returns>
		internal static FormFlags GetSubmitFormFlags(PdfDictionary dictionary)
		{
			PdfInteger flags = (PdfInteger)dictionary.GetItemAsDirect(FlagsEnforcer);

			// A missing Flags entry means no flags are set, which gives FDF export without empty
			// fields.
			if (flags == null)
				return FormFlags.None;

			return (FormFlags)flags.Value;
		}

		/// <summary>
		/// Sets the submit form flags to the specified dictionary.
		/// </summary>
		/// <param name="dictionary">The dictionary.</param>
		/// <param name="value">The submit form flags value.</param>
		internal static void SetSubmitFormFlags(PdfDictionary dictionary, FormFlags value)
		{
			// A zero value removes the entry instead of writing Flags 0. Clearing every flag
			// therefore returns the dictionary to its default form.
			dictionary.SetItem(FlagsEnforcer, (int)value == 0 ? null : PdfInteger.Create((int)value));
		}
	}
}
