using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GemBox.Pdf.IO;
using GemBox.Pdf.IO.FileBuilders;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO;

namespace GemBox.Pdf.Forms.IO
{
	// Represents an FDF file structure used for writing a new FDF file.
	internal sealed class FdfFileWriteBuilder : PdfFileFullWriteBuilder
	{
		#region Constructors

		internal FdfFileWriteBuilder(PdfDictionary root, Stream stream)
			: this(root, new PdfFileStream(null, stream, true)) { }

		private FdfFileWriteBuilder(PdfDictionary root, PdfFileStream stream)
			: base(CreateDummyDocument(), new PdfFile(stream))
		{
			// A cross-reference table is written only when the save options name a cross-reference
			// type; otherwise objects are written with no table.
			this.trailer = new FdfFileSection(this.File, PdfFileSectionState.Writing,
					this.Options.crossReferenceType != null).Trailer;

			this.trailer.Root = root;
		}

		/// <summary>
		/// The document exists only to supply save options; date, ID and producer updates are off
		/// so the writer does not add entries to the FDF trailer.
		/// </summary>
		private static PdfDocument CreateDummyDocument()
		{
			var document = new PdfDocument();
			// The version is written to the FDF header.
			var saveOptions = document.SaveOptions;
			saveOptions.Version = PdfVersion.PDF_1_2;
			saveOptions.UpdateDateInformation = false;
			saveOptions.UpdateId = false;
			saveOptions.UpdateProducerInformation = false;
			return document;
		}

		#endregion

		#region PdfFileWriteBuilder Members

		protected override PdfDictionary Root => this.trailer.Dictionary;

		protected override PdfFileHeader BuildHeader()
		{
			// For example, a version of 1.2 gives the header "FDF-1.2".
			PdfVersionHelper.ToMajorMinor(this.Options.Version.Value, out var version, out var subversion);
			var header =
				new PdfFileHeader
				{
					MajorVersion = version,
					MinorVersion = subversion,
					Value = string.Format(NumberFormatInfo.InvariantInfo,
						"FDF-{0}.{1}", version, subversion)
				};
			this.FileWriter.WriteFileHeader(header);
			return header;
		}

		protected override PdfFileSection BuildSections()
		{
			// The file section is the one the constructor made, reached through the trailer's
			// collection.
			var fileSection = (FdfFileSection)this.trailer.FileObjects.FileSection;
			// FDF has a single section, which means section has no previous section.
			fileSection.SetPreviousSection(null);

			// No objects have to be written first.
			var writeFirst = Empty<PdfIndirectObject>.Array;

			// Assign new IDs to first objects.
			AssignIds(writeFirst);

			// Entries are created before objects are written, because writing fills each entry
			// with the offset of its object.
			var tableEntries = CreateFileObjectEntries(writeFirst.Length);

			WriteFileObjects(NewObjects.Concat(writeFirst), null, tableEntries);
			var crossReferenceSection = new PdfCrossReferenceSection(tableEntries);
			// Save cross-reference section to its file section.
			fileSection.SetCrossReferenceInformation(crossReferenceSection);

			// Write file section.
			fileSection.Write(this.FileWriter);

			return fileSection;
		}

		#endregion

		private readonly FdfFileTrailer trailer;
	}
}
