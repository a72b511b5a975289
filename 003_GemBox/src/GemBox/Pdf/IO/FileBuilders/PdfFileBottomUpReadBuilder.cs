/*
 * Reads a PDF starting from its last cross-reference section, whose offset the file reader
 * locates. That section reads itself and is returned as the last section of the build.
 */
using System;
using System.IO;
using GemBox.Pdf.Objects.IO;
using GemBox.Threading;

namespace GemBox.Pdf.IO.FileBuilders
{
	internal sealed class PdfFileBottomUpReadBuilder: PdfFileReadBuilder
	{
		internal PdfFileBottomUpReadBuilder(Stream stream, PdfLoadOptions options): base((Uri?)null, stream, options)
		{
		}

		internal PdfFileBottomUpReadBuilder(string path, PdfLoadOptions options): base(path, options)
		{
		}

		protected override PdfFileSection BuildSections()
		{
			var file = this.File;
			// The reader's offset is relative to the header, so the header position is added to
			// get an absolute offset. For example, a header at 10 and a section start of 500 give
			// 510.
			var section = PdfFileSection.CreateReadingSection(file.Header.Position + file.Reader.GetLastCrossReferenceSectionStart(), file);
			section.Read();
			return section;
		}
	}
}
