/*
 * Wraps a PDF action dictionary as a PdfAction. The static constructor registers a factory so
 * PdfBasicCollection can create these wrappers, and ActionType comes from GetActionType.
 */
using GemBox.Pdf.Actions;
using GemBox.Pdf.Objects;

sealed class DictionaryAction : PdfAction
{
	static DictionaryAction()
	{
		PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<DictionaryAction>(dictionary => new DictionaryAction(dictionary)));
	}

	private DictionaryAction(PdfDictionary dictionary) : base(dictionary)
	{
	}

	public override PdfActionType ActionType => GetActionType();
}
