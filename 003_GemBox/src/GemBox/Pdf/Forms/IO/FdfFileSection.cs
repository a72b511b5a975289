using System;
using System.Collections.Generic;
using System.IO;
using GemBox.Pdf.IO;
using GemBox.Pdf.IO.FileBuilders;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO;
using GemBox.Pdf.Objects.IO.Serialization;

namespace GemBox.Pdf.Forms.IO
{
	// Represents a FDF file section (containing a cross-reference section and a trailer).
	internal sealed class FdfFileSection : PdfFileSection
	{
		#region Constructors

		/// <summary>
		/// The trailer is only created here for writing; when reading, it is created after the
		/// cross-reference section has been read.
		/// </summary>
		internal FdfFileSection(PdfFile file, PdfFileSectionState state, bool writeCrossReferenceSection)
			: base(file, state)
		{
			if (state == PdfFileSectionState.Writing)
			{
				this.trailer = new FdfFileTrailer(this);
				this.writeCrossReferenceSection = writeCrossReferenceSection;
			}
		}

		#endregion

		public override PdfCrossReferenceType CrossReferenceType
		{
			get => PdfCrossReferenceType.Table;
		}

		public override PdfCrossReferenceSection CrossReferenceSection
			=> this.crossReferenceSection;

		#region IPdfFileSection Members

		protected override IPdfFileTrailer TrailerCore
			=> this.Trailer;

		public FdfFileTrailer Trailer => this.trailer;

		internal override ICollection<PdfName> TrailerFileRelatedKeys => Empty<PdfName>.Array;

		internal override PdfFileSection PreviousDocumentSection => null;

		protected override PdfDictionary XRefStmDictionary => null;

		protected override PdfFileSection CreateReadingSection()
		{
			// PDF document sections cannot follow after an FDF section.
			throw new NotSupportedException();
		}

		protected override void ReadCrossReferenceSectionAndTrailer()
		{
			var fileObjects = new PdfFileObjectCollection(this);

			// The first byte after the header decides the layout: a comment means objects follow
			// with no table, and 'x' starts the "xref" keyword.
			switch (this.File.Reader.PeekByte())
			{
				case '%': // No cross-reference table, read the objects that follow directly.
					this.crossReferenceSection = ParseCrossReferenceTableSection(this, fileObjects);
					break;
				case 'x': // Read the cross-reference table.
					this.crossReferenceSection = this.File.Reader.ReadCrossReferenceTableSection();
					break;
				default:
					throw new NotSupportedException();
			}

			// Parse trailer.
			using (this.File.Reader.SetObjectContext(fileObjects))
			{
				// The trailer is read inside the object context so that references in its entries
				// resolve against the same collection the objects were read into.
				this.trailer = new FdfFileTrailer(this.File.Reader.ReadFileTrailer(), fileObjects);
			}

			// The trailer size is taken from the cross-reference section because the trailer
			// dictionary read from the file is not used for it.
			this.trailer.SetSize(this.crossReferenceSection.Size);
		}

		// Builds the cross-reference section by reading the indirect objects until the trailer is reached.
		private static PdfCrossReferenceSection ParseCrossReferenceTableSection(
			PdfFileSection fileSection, PdfFileObjectCollection fileObjects)
		{
			// Security is cleared before any object is read, so objects in an FDF file are read
			// without decryption.
			fileSection.File.SetSecurity(null, null);

			var tableEntries = new List<PdfFileObjectEntry>();
			var reader = fileSection.File.Reader;
			using (reader.SetObjectContext(fileObjects))
			{
				while (true)
				{
					reader.SkipWhiteSpacesAndComments();
					// Object headers start with a digit, so a 't' can only be the start of the
					// "trailer" keyword; anything else is parsed as an object id.
					if (reader.PeekByte() == 't') // This is beginning of FDF trailer, exit this loop.
					{
						break;
					}

					// The position is captured before the id is read, because the table entry must
					// point at the start of the object header.
					var position = reader.Position;
					var fileObjectId = reader.ReadIndirectObjectId();
					var fileObject = fileObjects[fileObjectId];
					// Set table entry and update table entries.
					tableEntries.Add(fileObjects.SetTableEntry(fileObject, position));
					// Read root indirect object.
					reader.ReadRootIndirectObject(position, fileObject, true);
				}
			}

			return new PdfCrossReferenceSection(tableEntries);
		}

		protected override long WriteCrossReferenceSectionAndTrailer(PdfFileWriter writer)
		{
			// When no cross-reference table is written, the header position is used as the cross-reference offset.
			var crossReferenceOffset = this.writeCrossReferenceSection ?
				writer.WriteCrossReferenceTableSection(this.crossReferenceSection) :
				this.File.Header.Position;
			// The trailer is sealed before writing so that its dictionary cannot change while or
			// after it is serialized.
			this.trailer.Seal();
			writer.WriteFileTrailer(this.trailer.Dictionary);
			return crossReferenceOffset;
		}

		#endregion

		internal void SetCrossReferenceInformation(PdfCrossReferenceSection crossReferenceSection)
		{
			this.crossReferenceSection = crossReferenceSection;
			this.SetSize(crossReferenceSection.Size);
		}

		#region Protected Members

		/// <summary>
		/// Entries are read lazily: an undefined entry is read from the file at its recorded
		/// position and cached in the subsection, so later lookups skip the read.
		/// </summary>
		protected override PdfFileObjectIdentifier GetFileObjectIdCore(int objectNumber)
		{
			// Resolve the object number through the cross-reference section.
			// If the object is not present in the cross-reference section, null is returned.
			if (this.crossReferenceSection.TryGetEntry(objectNumber, out var subsection, out var index))
			{
				var entry = subsection[index];
				// Read the entry if it is not yet defined.
				if (!entry.IsDefined)
				{
					subsection.SetEntry(index, entry = this.File.Reader.ReadCrossReferenceTableEntry(subsection.GetEntryPosition(index)));
				}
				// Return initialized object identifier.
				return new PdfFileObjectIdentifier(this, objectNumber, entry);
			}
			else
			{
				return null;
			}
		}

		internal override PdfFileIncrementalWriteBuilder CreateIncrementalWriterBuilder(PdfDocument document, PdfFile file)
		{
			// Incremental save is not supported in FDF files.
			throw new NotSupportedException();
		}

		#endregion

		#region Fields

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private PdfCrossReferenceSection crossReferenceSection = null;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private FdfFileTrailer trailer;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private bool writeCrossReferenceSection;

		#endregion
	}
}
