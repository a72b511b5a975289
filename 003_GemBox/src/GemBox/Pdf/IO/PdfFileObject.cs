/*
 * Abstract base for file-level PDF objects that can be sealed.
 */
namespace GemBox.Pdf.IO
{
	abstract class PdfFileObject : PdfObject
	{
		#region Constructors

		private protected PdfFileObject() { }

		#endregion

		#region Methods

		internal abstract void Seal();

		#endregion
	}
}
