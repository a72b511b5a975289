using GemBox.Pdf.Objects;
using System.Diagnostics;

namespace GemBox.Pdf
{
	/// <summary>
	/// Exception that is raised when the invalid PDF document attempts to read an unsupported <see cref="PdfType"/>
	/// on a <see cref="PdfDictionaryEntry"/> key.
	/// </summary>
	public sealed class InvalidPdfDictionaryEntryException : InvalidPdfValueException
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfDictionaryEntry entry;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfDictionary dictionary;

		#region Constructor

		/// <summary>
		/// The message and offending object go to the base; the dictionary and entry are kept for
		/// Dictionary and Key.
		/// </summary>
		internal InvalidPdfDictionaryEntryException(string message, PdfDictionaryEntry entry, PdfDictionary dictionary, PdfBasicObject basicObject) : 
			base(message, basicObject)
		{
			this.dictionary = dictionary;
			this.entry = entry;
		}

		#endregion

		internal PdfDictionaryEntry GetEntry() => entry;

		#region Properties

		/// <summary>
		/// Gets the PdfDictionary that's being read.
		/// </summary>
		public PdfDictionary Dictionary => dictionary;

		/// <summary>
		/// Gets the PdfName key of the dictionary entry that's being read.
		/// </summary>
		public PdfName Key => GetEntry().GetKey();

		#endregion

		/// <summary>
		/// The entry serves as the descriptor of the invalid value.
		/// </summary>
		private protected override PdfValueDescriptor GetDescriptor() => GetEntry();
	}
}
