/*
 * Models a PDF reset-form action held in a PDF dictionary. The static constructor registers a
 * factory that wraps dictionaries as this type, and Create builds a new dictionary and stamps it
 * with the ResetForm action type. SelectedFields exposes the field selection, kept in that same
 * dictionary.
 */
namespace GemBox.Pdf.Forms
{
	using System.Diagnostics;

	internal sealed class PdfResetFormAction : Actions.PdfAction
	{
		#region Create, constructor and initialize

		static PdfResetFormAction()
		{
			// The static constructor runs before the first use of the type, so the collection
			// layer can build a PdfResetFormAction from a dictionary.
			Objects.PdfBasicCollection.RegisterAttachedObjectFactory(
				PdfObjectFactory.FromDictionary(dictionary =>
					new PdfResetFormAction(dictionary)));
		}

		internal static PdfResetFormAction Create()
		{
			var action = new PdfResetFormAction(CreateDictionary());
			// The private constructor alone leaves the dictionary untouched, so only newly created
			// actions get their action type written here.
			action.Initialize();
			return action;
		}

		private PdfResetFormAction(Objects.PdfDictionary dictionary) :
			base(dictionary)
		{
		}

		internal override void Initialize()
		{
			SetActionType(Actions.PdfActionType.ResetForm);
		}

		#endregion

		#region ActionType

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public override Actions.PdfActionType ActionType => Actions.PdfActionType.ResetForm;

		#endregion

		#region SelectedFields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfFormActionSelectedFieldCollection selectedFields;

		public PdfFormActionSelectedFieldCollection SelectedFields
		{
			get
			{
				// Created on first access and reused afterwards; it wraps this.dictionary, so
				// edits land directly in the action's dictionary.
				if (this.selectedFields == null)
					this.selectedFields = new PdfFormActionSelectedFieldCollection(this.dictionary);

				return this.selectedFields;
			}
		}

		#endregion
	}
}
