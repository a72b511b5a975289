/*
 * A file section whose cross-reference data is a classic table followed by a trailer dictionary,
 * optionally paired with a cross-reference stream named by the trailer's XRefStm entry. Reading
 * parses the table, then the trailer in its own object collection with decryption off. If XRefStm
 * is present, it also reads and seals the stream at that offset. Writing fills Size and Prev,
 * writes the table, seals the trailer and writes it unencrypted, then returns the table's
 * position. Object lookups try the table first and then the stream.
 */
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.IO.FileBuilders;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO;
using GemBox.Pdf.Objects.IO.Serialization;

namespace GemBox.Pdf.IO
{
	sealed class PdfFileTableReferenceSection : PdfFileSection
	{
		#region Constructors

		internal PdfFileTableReferenceSection(PdfFile file, PdfFileSectionState state, PdfCrossReferenceType crossReferenceType = PdfCrossReferenceType.Table) : base(file, state)
		{
			if (state == PdfFileSectionState.Writing)
			{
				this.trailer = new PdfFileTrailer(this);
				// When writing, any type other than Table also creates a cross-reference stream
				// that shares the trailer's object collection.
				if (crossReferenceType != PdfCrossReferenceType.Table)
					this.xRefStm = new PdfCrossReferenceStream(this.trailer.FileObjects);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Reports Table even when a cross-reference stream is attached.
		/// </summary>
		public override PdfCrossReferenceType CrossReferenceType { get { return PdfCrossReferenceType.Table; } }
		public override PdfCrossReferenceSection CrossReferenceSection { get { return this.crossReferenceSection; } }
		protected override IPdfFileTrailer TrailerCore { get { return Trailer; } }
		public PdfFileTrailer Trailer { get { return this.trailer; } }

		#endregion

		#region Methods

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfCrossReferenceSection crossReferenceSection;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfFileTrailer trailer;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfCrossReferenceStream xRefStm;


		internal override ICollection<PdfName> TrailerFileRelatedKeys { get { return PdfFileTrailer.FileRelatedKeys; } }

		/// <summary>
		/// With a stream attached, the answer is delegated to PreviousSection's own
		/// PreviousDocumentSection, going one section further back; otherwise the base rule
		/// applies.
		/// </summary>
		internal override PdfFileSection PreviousDocumentSection { get { return this.xRefStm == null ? base.PreviousDocumentSection : PreviousSection.PreviousDocumentSection; } }
		protected override PdfDictionary XRefStmDictionary { get { return this.xRefStm?.Dictionary; } }


		protected override PdfFileSection CreateReadingSection()
		{
			return new PdfFileTableReferenceSection(File, PdfFileSectionState.Reading);
		}

		protected override void ReadCrossReferenceSectionAndTrailer()
		{
			this.crossReferenceSection = File.Reader.ReadCrossReferenceTableSection();

			var trailerFileObjects = new PdfFileObjectCollection(this);
			using (File.Reader.SetObjectContext(trailerFileObjects))
			using (File.Reader.SetDoNotDecrypt())
			{
				var trailerDictionary = File.Reader.ReadFileTrailer();

				this.trailer = new PdfFileTrailer(trailerDictionary, trailerFileObjects);
				var trailerXRefStm = this.trailer.XRefStm;

				if (trailerXRefStm != null)
				{
					// XRefStm is relative to the file header, so the header position is added to
					// get the reader position.
					this.xRefStm = ReadCrossReferenceStream(File.Header.Position + trailerXRefStm.Value, trailerFileObjects, false);
					this.xRefStm.Seal();
				}
			}
		}

		protected override long WriteCrossReferenceSectionAndTrailer(PdfFileWriter writer)
		{
			// Size comes from the base section, as set through SetCrossReferenceInformation.
			this.trailer.Size = Size;
			if (PreviousSection != null)
				this.trailer.Prev = PreviousSection.Position - File.Header.Position;

			// The table is written before the trailer, and its position, not the trailer's, is
			// returned.
			var crossReferenceSectionPosition = writer.WriteCrossReferenceTableSection(this.crossReferenceSection);

			using (File.Reader.SetDoNotDecrypt())
				this.trailer.Seal();

			using (writer.SetDoNotEncrypt(true))
				writer.WriteFileTrailer(this.trailer.Dictionary);

			return crossReferenceSectionPosition;
		}

		internal void SetCrossReferenceInformation(
			PdfCrossReferenceSection crossReferenceSection, int size = -1,
			PdfCrossReferenceSection crossReferenceStreamSection = null)
		{
			this.crossReferenceSection = crossReferenceSection;
			// The stream part is updated only when a stream section is given. This needs xRefStm
			// to exist, which for a writing section means it was built with a non-Table type.
			if (crossReferenceStreamSection != null)
				this.xRefStm.SetCrossReferenceInformation(crossReferenceStreamSection);

			// A negative size falls back to the table section's own size.
			SetSize(size >= 0 ? size : crossReferenceSection.Size);
		}

		protected override PdfFileObjectIdentifier GetFileObjectIdCore(int objectNumber)
		{
			if (this.crossReferenceSection.TryGetEntry(objectNumber, out var subsection, out var index))
			{
				var entry = subsection[index];
				// Table entries can be loaded lazily. An undefined entry is read from the file at
				// its recorded position and stored back, so later lookups reuse it.
				if (!entry.IsDefined)
				{
					entry = File.Reader.ReadCrossReferenceTableEntry(subsection.GetEntryPosition(index));
					subsection.SetEntry(index, entry);
				}

				return new PdfFileObjectIdentifier(this, objectNumber, entry);
			}
			else if (this.xRefStm != null)
			{
				// Numbers absent from the table are tried in the cross-reference stream. Null
				// means neither the table nor the stream has the object.
				if (!this.xRefStm.TryGetEntry(objectNumber, out var entry))
					return null;

				return new PdfFileObjectIdentifier(this, objectNumber, entry);
			}

			return null;
		}

		internal override PdfFileIncrementalWriteBuilder CreateIncrementalWriterBuilder(PdfDocument document, PdfFile file)
		{
			return new PdfFileIncrementalTableReferenceWriteBuilder(document, file);
		}

		#endregion
	}
}
