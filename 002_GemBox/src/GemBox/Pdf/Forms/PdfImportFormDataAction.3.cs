namespace GemBox.Pdf.Forms;

using GemBox.Pdf.Actions;
using GemBox.Pdf.Objects;
using System;
using System.Diagnostics;

/// <summary>
/// Represents a PDF action that imports field values from the specified FDF file.
/// </summary>
public sealed class PdfImportFormDataAction : PdfAction {
	
	private PdfImportFormDataAction(PdfDictionary owner) : base(owner) {
	}

	internal static PdfImportFormDataAction Create() {
		var action = new PdfImportFormDataAction(CreateDictionary());
		action.Initialize();
		return action;
	}

	internal override void Initialize()
		=> SetActionType(PdfActionType.ImportFormData);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntry FileEntry =
		new PdfEntry(StringTable.Get(977119331), PdfType.String | PdfType.Dictionary, 464, PdfVersion.PDF_1_0, PdfMode.Required, null);
	
	static PdfImportFormDataAction() {
		// Registering the factory lets existing dictionaries of this action type be wrapped as
		// this class.
		PdfBasicCollection.RegisterFactory(WrapperFactory.Create<PdfImportFormDataAction>(new Func<PdfDictionary, PdfImportFormDataAction>(dictionary => new(dictionary))));
	}

	/// <inheritdoc/>
	public override PdfActionType ActionType
		=> PdfActionType.ImportFormData;
	
	/// <summary>
	/// Gets or sets a path to a file containing field values to import.
	/// </summary>
	public string FilePath {
		// Reading goes through the file specification helper, so a string entry and a dictionary
		// entry both produce a path.
		get => PdfFileSpecification.GetPath(Dictionary.Get(FileEntry));
		// The path is wrapped in a file specification and its written form is stored; the File
		// entry is required by the action.
		set => Dictionary.Set(FileEntry, PdfFileSpecification.FromPath(value).GetUnderlyingObject().Write(false));
	}
}
