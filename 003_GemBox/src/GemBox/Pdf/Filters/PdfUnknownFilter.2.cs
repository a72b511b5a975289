/*
 * Stands for a filter whose name is not recognised: it exposes the raw name as a string and the
 * raw DecodeParms dictionary, but cannot open data in either direction, since CanOpen is false and
 * Open throws.
 */
using GemBox.Pdf.Objects;
using System.IO;

namespace GemBox.Pdf.Filters
{
	#region PdfUnknownFilter

	internal sealed class PdfUnknownFilter : PdfFilter
	{
		#region Constructors

		internal PdfUnknownFilter(PdfFilterCollection parent, int index) : base(parent, index)
		{
		}

		#endregion

		#region Properties

		public new string Name => base.Name.ToString();

		public new PdfDictionary DecodeParms => base.DecodeParms;

		#endregion

		#region Public methods

		public override PdfFilterType FilterType => PdfFilterType.Unknown;

		internal override Stream Open(PdfStreamDataMode mode, Stream baseStream, PdfStream parentStream)
		{
			throw CreateOpenNotSupportedException(mode);
		}

		internal override bool CanOpen(PdfStreamDataMode mode)
		{
			return false;
		}

		#endregion
	}

	#endregion
}
