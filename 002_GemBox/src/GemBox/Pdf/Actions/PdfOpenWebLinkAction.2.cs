using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;
using System;

namespace GemBox.Pdf.Actions
{
	/// <summary>
	/// Represents action which resolves Universal Resource Identifier (URI) address of internet resource and opens it in the default application (in most cases, web browser) or navigates to the specified destination.
	/// </summary>
	public sealed class PdfOpenWebLinkAction : PdfAction
	{
		#region Static members

		/// <summary>
		/// Descriptor for the required URI entry, a string value, shared by every instance of this
		/// action.
		/// </summary>
		private static readonly PdfKeyDescriptor PdfKey_URI;

		static PdfOpenWebLinkAction()
		{
			PdfKey_URI = new PdfKeyDescriptor("URI", PdfValueType.String, 432, PdfVersion.PDF_1_0, PdfKeyPresence.Required, default(PdfKeyPresence?));

			// Registering the factory lets dictionaries read from a file be wrapped as this action
			// type; it runs once, when the type is first touched.
			PdfBasicCollection.RegisterFactory(PdfObjectFactory.Create<PdfOpenWebLinkAction>(currPdfDict => new PdfOpenWebLinkAction(currPdfDict)));
		}

		#endregion

		#region Constructor

		private PdfOpenWebLinkAction(PdfDictionary pdfDict)
			: base(pdfDict)
		{
		}

		#endregion

		#region Methods

		internal static PdfOpenWebLinkAction Create()
		{
			var baseAction = new PdfOpenWebLinkAction(CreatePdfDictionary());
			// A new dictionary starts empty, so the action type entry is written here before the
			// action is handed out.
			baseAction.SetDefaultValues();
			return baseAction;
		}

		internal override void SetDefaultValues()
		{
			this.SetActionType(PdfActionType.OpenWebLink);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the type of this action.
		/// </summary>
		/// <value>The action type.</value>
		public override PdfActionType ActionType => PdfActionType.OpenWebLink;

		/// <summary>
		/// Sets a Universal Resource Identifier (URI) address of an internet resource. Actual address to resource can be different from the specified one if some protocol URI redirection is established.
		/// </summary>
		/// <value>The Universal Resource Identifier.</value>
		public string Url
		{
			set
			{
				// Null and empty addresses are rejected because the URI entry is required and an
				// empty one has nothing to open.
				if (string.IsNullOrEmpty(value))
					throw new ArgumentException(null, nameof(value));

				// The address is stored as a literal string in the default encoding.
				PdfString url = PdfString.Create(value, PdfEncoding.GetDefaultEncoding(), PdfStringForm.Literal);

				this.PdfKeyValuePairs.Set(PdfKey_URI, url);
			}
		}

		#endregion
	}
}
