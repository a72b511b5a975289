/*
 * Wraps a PDF action dictionary whose required entry holds JavaScript to run, stored as a text
 * stream. A static constructor registers a factory for wrapping existing dictionaries, and Create
 * builds a new dictionary with its action type set. JavaScript turns the stored entry into text on
 * read and turns a string into a PDF object on write.
 */
namespace GemBox.Pdf.Actions {
	using System;
	using GemBox.Pdf.Objects;

	/// <summary>
	/// Represents an action for executing JavaScript within a PDF document.
	/// </summary>
	public sealed class PdfRunJavaScriptAction : PdfAction {

		internal static readonly PdfPropertyInfo JavaScriptProperty = new PdfPropertyInfo(
			PdfResourceStrings.ResolveString(1898153598), PdfObjectType.TextStream, 438, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null);

		static PdfRunJavaScriptAction() {
			PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfRunJavaScriptAction>(dictionary => new PdfRunJavaScriptAction(dictionary)));
		}

		private PdfRunJavaScriptAction(PdfDictionary dictionary) : base(dictionary) {}


		internal static PdfRunJavaScriptAction Create() {
			var action = new PdfRunJavaScriptAction(CreateDictionary());
			action.SetActionType();

			return action;
		}


		internal override void SetActionType() {
			this.SetType(PdfActionType.RunJavaScript);
		}


		/// <summary>
		/// Gets the type of the action.
		/// </summary>
		public override PdfActionType ActionType => PdfActionType.RunJavaScript;

		/// <summary>
		/// Gets or sets a JavaScript code to be executed.
		/// </summary>
		/// <exception cref="ArgumentException"><paramref name="value"/> is <see langword="null"/> or empty string.</exception>
		public string JavaScript {
			get => PdfExtensions.ToText(this.dictionary.GetEntry(JavaScriptProperty));
			// The throw expression fires before SetEntry runs, so a null or empty value leaves the
			// existing entry unchanged.
			set => this.dictionary.SetEntry(JavaScriptProperty, !string.IsNullOrEmpty(value) ? PdfExtensions.ToPdfObject(value, null, 256) : throw new ArgumentException(PdfResourceStrings.ResolveString(1898153510)));
		}
	}
}
