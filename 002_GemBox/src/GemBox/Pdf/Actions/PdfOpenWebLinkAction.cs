/*
 * Wraps a PDF action dictionary that holds a URL string for a viewer to open in an external
 * application. A static constructor registers a factory so that matching dictionaries read from a
 * document become this type, and Create builds a new one with its action type set. Url is
 * write-only: it rejects null or empty input and otherwise stores the value as a literal string in
 * the default PDF encoding.
 */
namespace GemBox.Pdf.Actions {
	using System;
	using GemBox.Pdf.Objects;
	using GemBox.Pdf.Text;

	/// <summary>
	/// Represents an action for opening a web link in external application, such as a web browser.
	/// </summary>
	public sealed class PdfOpenWebLinkAction : PdfAction {

		internal static readonly PdfPropertyInfo UriProperty = new PdfPropertyInfo(
			PdfResourceStrings.ResolveString(1898324422), PdfObjectType.String, 432, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null);

		static PdfOpenWebLinkAction() {
			PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfOpenWebLinkAction>(dictionary => new PdfOpenWebLinkAction(dictionary)));
		}

		private PdfOpenWebLinkAction(PdfDictionary dictionary) : base(dictionary) {}


		internal static PdfOpenWebLinkAction Create() {
			var action = new PdfOpenWebLinkAction(CreateDictionary());
			action.SetActionType();

			return action;
		}


		internal override void SetActionType() {
			this.SetType(PdfActionType.OpenWebLink);
		}


		/// <summary>
		/// Gets the type of the action.
		/// </summary>
		public override PdfActionType ActionType => PdfActionType.OpenWebLink;

		/// <summary>
		/// Sets the URL for a web link to open.
		/// </summary>
		/// <exception cref="ArgumentException"><paramref name="value"/> is <see langword="null"/> or empty string.</exception>
		/// <remarks>
		/// The web link format is not verified by the component and the format is completely responsibility of the user.
		/// </remarks>
		public string Url {
			set {
				// Only null or empty input is rejected; the text is stored without any check of
				// its format.
				if (string.IsNullOrEmpty(value))
					throw new ArgumentException(PdfResourceStrings.ResolveString(1898153510));

				this.dictionary.SetEntry(UriProperty, PdfString.Create(value, PdfEncoding.GetDefaultEncoding(), PdfStringForm.Literal));
			}
		}
	}
}
