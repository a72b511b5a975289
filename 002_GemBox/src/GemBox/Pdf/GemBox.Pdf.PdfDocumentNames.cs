/*
 * Nested trees map PDF string keys to pages or dictionaries and convert each value to and from the
 * stored basic object. PageTree overrides only writing, storing a page as its dictionary.
 */
using GemBox.Pdf.Objects;

namespace GemBox.Pdf;

/// <summary>
/// Specifies names associated with a document.
/// </summary>
public sealed partial class PdfDocumentNames : PdfObject
{
	private sealed class PageTree : PdfTree<PdfString, PdfPage>
	{
		internal PageTree(CollectionStorage storage) : base(storage)
		{
		}

		private protected override PdfBasicObject? WriteValue(PdfPage? value)
		{
			return value!.GetDictionary();
		}
	}

	private sealed class DictionaryTree : PdfTree<PdfString, PdfDictionary>
	{
		internal DictionaryTree(CollectionStorage storage) : base(storage)
		{
		}

		private protected override PdfDictionary? ReadValue(PdfBasicObject? value)
		{
			// A stored entry that is not a dictionary makes this cast throw, while null passes
			// through.
			return (PdfDictionary?)value;
		}

		private protected override PdfBasicObject? WriteValue(PdfDictionary? value)
		{
			return value;
		}
	}
}
