/*
 * Wraps an import-form-data action, whose required entry names the file to import as a string or
 * file specification dictionary. The static constructor registers a factory so matching
 * dictionaries are wrapped as this type, and CreateAction builds a fresh action dictionary and
 * stamps its type. FilePath resolves the entry to an absolute path, and its setter stores a file
 * specification built from the given name.
 */
using GemBox.Pdf.Actions;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
	public sealed class PdfImportFormDataAction : PdfAction
	{
		private static readonly PdfEntryDescriptor filePathKey;

		static PdfImportFormDataAction()
		{
			filePathKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898417161), PdfObjectType2.String | PdfObjectType2.Dictionary, 464, PdfVersion.PDF_1_0, PdfRequirement.Required, null);

			PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary(dictionary => new PdfImportFormDataAction(dictionary)));
		}

		private PdfImportFormDataAction(PdfDictionary dictionary) : base(dictionary)
		{
		}

		internal static PdfImportFormDataAction CreateAction()
		{
			var action = new PdfImportFormDataAction(PdfAction.CreateDictionary());
			action.InitializeAction();

			return action;
		}

		internal override void InitializeAction()
		{
			Init(PdfActionType.ImportFormData);
		}

		public override PdfActionType ActionType => PdfActionType.ImportFormData;

		public string FilePath
		{
			get
			{
				return PdfFileSpecification.GetAbsoluteFilePath(mCollection.GetEntry(filePathKey));
			}
			set
			{
				mCollection.SetEntry(filePathKey, PdfFileSpecification.CreateWithName(value).GetDictionary().GetWritable(false));
			}
		}
	}
}
