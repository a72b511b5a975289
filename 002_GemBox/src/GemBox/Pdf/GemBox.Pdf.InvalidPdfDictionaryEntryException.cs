using GemBox.Pdf.Objects;

namespace GemBox.Pdf
{
	/// <summary>
	/// Represents the exception that is thrown when there is unrecoverable problem caused by invalid entry in PDF dictionary.
	/// </summary>
	public sealed class InvalidPdfDictionaryEntryException : InvalidPdfValueException
	{
		#region Fields

		private readonly PdfDictionary _dictionary;
		private readonly PdfEntryDescriptor _entry;

		#endregion

		#region Constructor

		/// <summary>
		/// Keeps the dictionary and entry descriptor, so Key and Dictionary can locate the bad
		/// entry; the invalid value itself goes to the base class.
		/// </summary>
		internal InvalidPdfDictionaryEntryException(string message, PdfEntryDescriptor entry, PdfDictionary dictionary, PdfBasicObject value)
			: base(message, value)
		{
			_dictionary = dictionary;
			_entry = entry;
		}

		#endregion

		#region Entry (InvalidPdfDictionaryEntryException)

		internal PdfEntryDescriptor GetEntryDescriptor()
		{
			return _entry;
		}
		
		/// <summary>
		/// Gets the container dictionary containing an invalid entry.
		/// </summary>
		public PdfDictionary Dictionary
		{
			get { return _dictionary; }
		}

		/// <summary>
		/// Gets the <see cref="PdfName"/> of the invalid entry in <see cref="InvalidPdfDictionaryEntryException.Dictionary"/>.
		/// </summary>
		public PdfName Key
		{
			// The key is read from the entry descriptor, not from the dictionary.
			get { return GetEntryDescriptor().GetPdfName(); }
		}

		#endregion

		#region GetSourceValue

		private protected override PairedPointsBase GetSourceValue()
		{
			return GetEntryDescriptor();
		}
		#endregion
	}
}
