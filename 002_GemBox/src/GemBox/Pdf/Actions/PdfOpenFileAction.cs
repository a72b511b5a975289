/*
 * Wraps a PDF action dictionary that names a document to open, stored in an optional file
 * specification entry. A static constructor registers a factory so that matching dictionaries
 * become this type, and Create makes a new dictionary with its action type set. FilePath reads the
 * path out of the stored specification and writes a new specification built from the given name.
 */
namespace GemBox.Pdf.Actions {
	using GemBox.Pdf.Objects;

	/// <summary>
	/// Represents an action for opening an existing PDF document located in the file system.
	/// </summary>
	public sealed class PdfOpenFileAction : PdfAction {

		internal static readonly PdfPropertyInfo FileProperty = new PdfPropertyInfo(
			PdfResourceStrings.ResolveString(1898417161), PdfObjectType.FileSpecification, 430, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);

		static PdfOpenFileAction() {
			PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfOpenFileAction>(dictionary => new PdfOpenFileAction(dictionary)));
		}

		private PdfOpenFileAction(PdfDictionary dictionary) : base(dictionary) {}


		internal static PdfOpenFileAction Create() {
			var action = new PdfOpenFileAction(CreateDictionary());
			action.SetActionType();

			return action;
		}


		internal override void SetActionType() {
			this.SetType(PdfActionType.OpenFile);
		}


		/// <summary>
		/// Gets the type of the action.
		/// </summary>
		public override PdfActionType ActionType => PdfActionType.OpenFile;

		/// <summary>
		/// Gets or sets the file path of the PDF document to open.
		/// </summary>
		public string FilePath {
			get => PdfFileSpecification.GetFilePath(this.dictionary.GetEntry(FileProperty));
			// Each assignment builds a new file specification and replaces the whole entry; it
			// does not edit an existing specification.
			set => this.dictionary.SetEntry(FileProperty, PdfFileSpecification.CreateWithName(value).GetDictionary().GetWritable(false));
		}
	}
}
