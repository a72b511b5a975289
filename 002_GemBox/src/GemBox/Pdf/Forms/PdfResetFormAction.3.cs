namespace GemBox.Pdf.Forms;

using GemBox.Pdf.Actions;
using GemBox.Pdf.Objects;
using System;
using System.Diagnostics;

/// <summary>
/// Represents a PDF action that resets form fields to their default values.
/// </summary>
public sealed class PdfResetFormAction : PdfAction {
	
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfFormActionSelectedFieldCollection? selectedFields;
	
	private PdfResetFormAction(PdfDictionary owner) : base(owner) {
	}

	internal static PdfResetFormAction Create() {
		var action = new PdfResetFormAction(CreateDictionary());
		action.Initialize();
		return action;
	}

	internal override void Initialize()
		=> SetActionType(PdfActionType.ResetForm);
	
	static PdfResetFormAction() {
		PdfBasicCollection.RegisterFactory(WrapperFactory.Create<PdfResetFormAction>(new Func<PdfDictionary, PdfResetFormAction>(dictionary => new(dictionary))));
	}

	/// <inheritdoc/>
	public override PdfActionType ActionType
		=> PdfActionType.ResetForm;

	/// <summary>
	/// Gets the collection of form fields to be reset.
	/// </summary>
	public PdfFormActionSelectedFieldCollection SelectedFields
		=> selectedFields ??= new(Dictionary);
}
