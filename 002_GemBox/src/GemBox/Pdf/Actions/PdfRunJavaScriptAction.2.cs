using GemBox.Pdf.Objects;
using System;

namespace GemBox.Pdf.Actions
{
	/// <summary>
	/// Represents action which executes JavaScript routine.
	/// </summary>
	public sealed class PdfRunJavaScriptAction : PdfAction
	{
		#region Static members

		private static readonly PdfKeyDescriptor PdfKey_JS;

		static PdfRunJavaScriptAction()
		{
			// The JS entry is required and may be either a string or a stream, so both reads and
			// writes go through the text helper.
			PdfKey_JS = new PdfKeyDescriptor("JS", PdfValueType.String | PdfValueType.Stream, 438, PdfVersion.PDF_1_0, PdfKeyPresence.Required, default(PdfKeyPresence?));

			PdfBasicCollection.RegisterFactory(PdfObjectFactory.Create<PdfRunJavaScriptAction>(currPdfDict => new PdfRunJavaScriptAction(currPdfDict)));
		}

		#endregion

		#region Constructor

		private PdfRunJavaScriptAction(PdfDictionary pdfDict)
			: base(pdfDict)
		{
		}

		#endregion

		#region Methods

		internal static PdfRunJavaScriptAction Create()
		{
			var baseAction = new PdfRunJavaScriptAction(CreatePdfDictionary());
			baseAction.SetDefaultValues();
			return baseAction;
		}

		internal override void SetDefaultValues()
		{
			this.SetActionType(PdfActionType.RunJavaScript);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the type of this action.
		/// </summary>
		/// <value>The action type.</value>
		public override PdfActionType ActionType => PdfActionType.RunJavaScript;

		/// <summary>
		/// Gets or sets a routine to execute.
		/// </summary>
		/// <value>The routine to execute.</value>
		public string JavaScript
		{
			// The text helper reads the routine whichever of the two forms the entry holds.
			get => PdfTextHelper.GetText(this.PdfKeyValuePairs.Get(PdfKey_JS));
			// An empty or null routine throws instead of clearing the entry, since the entry is
			// required; the 256 passed to the helper shapes how the text object is built.
			set => this.PdfKeyValuePairs.Set(PdfKey_JS, !string.IsNullOrEmpty(value) ? PdfTextHelper.CreateTextObject(value, null, 256) : throw new ArgumentException(null, nameof(value)));
		}

		#endregion
	}
}
