using GemBox.Pdf.Objects;
using System.Diagnostics;

namespace GemBox.Pdf.Content
{
	internal class PdfGroupAttributes : PdfObject
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private protected readonly PdfDictionary dictionary;

		internal sealed override PdfBasicCollection Source => dictionary;

		internal sealed override PdfDictionary Dictionary => dictionary;

		private protected PdfGroupAttributes(PdfDictionary dictionary)
		{
			this.dictionary = dictionary;
			this.dictionary.AttachedObject = this;
		}

		/// <summary>
		/// Returns the object already attached to the dictionary if there is one, so one dictionary
		/// never gets two wrappers.
		/// </summary>
		internal static PdfGroupAttributes FromDictionary(PdfDictionary dictionary)
		{
			if (dictionary is null)
				return null;

			if (dictionary.AttachedObject is not null)
				return (PdfGroupAttributes)dictionary.AttachedObject;

			// A missing or unrecognised /S yields the default type, which is not Transparency, and
			// falls through to the plain wrapper below.
			if (PdfEnum.GetEnum<PdfObjectType>((PdfName)dictionary[PdfDictionary.SEntryInfo]).GetValueOrDefault() == PdfObjectType.Transparency)
				return dictionary.GetOrCreateAttachedObject<PdfTransparencyGroupAttributes>();

			// If `/S` is other than Transparency, let the entry inside this
			// dictionary to hold it inside its property, instead of losing the information.
			return new PdfGroupAttributes(dictionary);
		}
	}
}
