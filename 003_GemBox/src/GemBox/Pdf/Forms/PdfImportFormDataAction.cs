using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using GemBox.Pdf.Actions;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Serialization;
using GemBox.Pdf.Utils;

namespace GemBox.Pdf.Forms
{
	/// <summary>
	/// Represents an action that import form data from a FDF file and uses those data to populate form fields in the document.
	/// </summary>
	[SuppressMessage("Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	internal sealed class PdfImportFormDataAction : PdfAction
	{
		#region Static members

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo FEntryInfo = new("F", PdfValueTypes.String | PdfValueTypes.Dictionary, PdfVersion.PDF_1_0, valueOptions: PdfValueOptions.Required);

		internal static PdfImportFormDataAction Create()
		{
			// Create builds the action over a fresh dictionary and calls Initialize, so a new
			// action always carries its action type before any caller sees it.
			var result = new PdfImportFormDataAction(CreateDictionary());

			result.Initialize();

			return result;
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Registering the factory lets an existing action dictionary be wrapped as this type when
		/// it is read; it runs once, before the first use of the class.
		/// </summary>
		static PdfImportFormDataAction()
		{
			RegisterAttachedObjectFactory(PdfObjectFactory.FromDictionary(
				dictionary => new PdfImportFormDataAction(dictionary)));
		}

		private PdfImportFormDataAction(PdfDictionary dictionary)
			: base(dictionary)
		{ }

		#endregion

		#region Methods

		internal override void Initialize()
		{
			SetActionType(PdfActionType.ImportFormData);
		}

		#endregion

		#region Properties

		/// <inheritdoc/>
		public override PdfActionType ActionType => PdfActionType.ImportFormData;

		/// <summary>
		/// Gets or sets the path of the file from which the form data is imported.
		/// </summary>
		public string? FilePath
		{
			get => PdfFileSpecification.GetFileSpecificationString(dictionary[FEntryInfo]);
			// A null path is passed straight to PdfFileSpecification.Create; the stored entry is
			// the spec dictionary, while the getter reads either a string or a dictionary entry
			// back as a string.
			set => dictionary[FEntryInfo] = PdfFileSpecification.Create(value!).Dictionary.AsSettable();
		}

		#endregion
	}
}
