/*
 * Wraps a reset-form action dictionary. The static constructor registers a factory for such
 * dictionaries, and CreateAction builds a new one and sets its type. SelectedFields creates a
 * single collection over this action's dictionary and caches it, so edits through it change this
 * action's field list and Exclude flag directly.
 */
using GemBox.Pdf.Actions;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Forms
{
	public sealed class PdfResetFormAction : PdfAction
	{
		static PdfResetFormAction()
		{
			PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary(dictionary => new PdfResetFormAction(dictionary)));
		}

		private PdfResetFormAction(PdfDictionary dictionary) : base(dictionary)
		{
		}

		internal static PdfResetFormAction CreateAction()
		{
			var action = new PdfResetFormAction(PdfAction.CreateDictionary());
			action.InitializeAction();

			return action;
		}

		internal override void InitializeAction()
		{
			Init(PdfActionType.ResetForm);
		}

		public override PdfActionType ActionType => PdfActionType.ResetForm;

		PdfFormActionSelectedFieldCollection selectedFieldsCollection;
		public PdfFormActionSelectedFieldCollection SelectedFields
		{
			get
			{
				if (selectedFieldsCollection == null)
					selectedFieldsCollection = new PdfFormActionSelectedFieldCollection(mCollection);

				return selectedFieldsCollection;
			}
		}
	}
}
