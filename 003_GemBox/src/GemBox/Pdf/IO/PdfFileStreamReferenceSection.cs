/*
 * A file section whose cross-reference data and trailer live in one cross-reference stream. When
 * writing, the constructor creates that stream up front. When reading, the stream is parsed at the
 * reader's current position inside a fresh object collection, with decryption switched off.
 * Writing sets the previous-section offset, writes and seals the stream, then emits it as an
 * unencrypted indirect object and returns the writer's result. Object identifiers are resolved
 * from the stream's entries.
 */
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Pdf.IO.FileBuilders;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO;
using GemBox.Pdf.Objects.IO.Serialization;

namespace GemBox.Pdf.IO
{
	sealed class PdfFileStreamReferenceSection : PdfFileSection
	{
		#region Constructors

		internal PdfFileStreamReferenceSection(PdfFile file, PdfFileSectionState state) : base(file, state)
		{
			if (state == PdfFileSectionState.Writing)
				this.crossReferenceStream = new PdfCrossReferenceStream(this);
		}

		#endregion

		#region Properties

		public override PdfCrossReferenceType CrossReferenceType { get { return PdfCrossReferenceType.Stream; } }
		/// <summary>
		/// Yields null until a stream has been created or read.
		/// </summary>
		public override PdfCrossReferenceSection CrossReferenceSection { get { return this.crossReferenceStream?.CrossReferenceSection; } }
		protected override IPdfFileTrailer TrailerCore { get { return Trailer; } }
		public PdfCrossReferenceStream Trailer { get { return this.crossReferenceStream; } }

		#endregion

		#region Methods

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfCrossReferenceStream crossReferenceStream;


		internal override ICollection<PdfName> TrailerFileRelatedKeys { get { return PdfCrossReferenceStream.FileRelatedKeys; } }


		protected override PdfFileSection CreateReadingSection()
		{
			return new PdfFileStreamReferenceSection(File, PdfFileSectionState.Reading);
		}

		protected override void ReadCrossReferenceSectionAndTrailer()
		{
			var streamObjectCollection = new PdfFileObjectCollection(this);

			using (File.Reader.SetObjectContext(streamObjectCollection))
			using (File.Reader.SetDoNotDecrypt())
				this.crossReferenceStream = ReadCrossReferenceStream(File.Reader.Position, streamObjectCollection, true);
		}

		protected override long WriteCrossReferenceSectionAndTrailer(PdfFileWriter writer)
		{
			// Prev is stored relative to the header. For example, a previous section at 1500 with
			// the header at 100 gives 1400.
			if (PreviousSection != null)
				this.crossReferenceStream.Prev = PreviousSection.Position - File.Header.Position;

			this.crossReferenceStream.Write();
			// Sealing runs with decryption off, and writing runs with encryption off, so the
			// stream's own entries are handled as plain data.
			using (File.Reader.SetDoNotDecrypt())
				this.crossReferenceStream.Seal();

			using (writer.SetDoNotEncrypt(true))
				return writer.WriteIndirectObject(this.crossReferenceStream.Dictionary.Stream.Indirect);
		}

		internal void SetCrossReferenceInformation(PdfCrossReferenceSection crossReferenceSection, int size = -1)
		{
			// A negative size, including the default -1, means the cross-reference section's own
			// size is used. The same value then goes to both the stream and the base section.
			if (size < 0)
				size = crossReferenceSection.Size;

			this.crossReferenceStream.SetCrossReferenceInformation(crossReferenceSection, size);
			SetSize(size);
		}

		protected override Objects.IO.PdfFileObjectIdentifier GetFileObjectIdCore(int objectNumber)
		{
			// Returns null when the stream has no entry for the number.
			if (!this.crossReferenceStream.TryGetEntry(objectNumber, out var entry))
				return null;

			return new PdfFileObjectIdentifier(this, objectNumber, entry);
		}

		internal override PdfFileIncrementalWriteBuilder CreateIncrementalWriterBuilder(PdfDocument document, PdfFile file)
		{
			return new PdfFileIncrementalStreamReferenceWriteBuilder(document, file);
		}

		#endregion
	}
}
