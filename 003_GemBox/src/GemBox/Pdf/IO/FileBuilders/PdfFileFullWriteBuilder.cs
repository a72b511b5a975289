/*
 * Base for writing a whole document as a fresh file with no previous section. Create picks the
 * table or stream subclass from the save options. Initialize loads the document, detaches it from
 * its input and may update the modification date. It then takes a snapshot, NewObjects, of the
 * indirect objects GetDescendantIndirectObjects yields from Root. The encryption and signature
 * steps record the versions they require and may add extension levels, and BuildHeader writes a
 * header whose version is the highest of these. AssignIds and CreateFileObjectEntries prepare the
 * numbering and entry list that subclasses fill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Collections;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Objects.IO;
using GemBox.Pdf.Objects.IO.Serialization;
using GemBox.Pdf.Security;

namespace GemBox.Pdf.IO.FileBuilders
{
	internal abstract class PdfFileFullWriteBuilder: PdfFileWriteBuilder
	{
		/// <summary>
		/// Versions demanded by encryption and signing; they stay null when those steps set nothing
		/// and are folded into the header version.
		/// </summary>
		private PdfVersion? encryptionPdfVersion;
		private PdfVersion? signaturePdfVersion;

		protected IList<PdfIndirectObject> NewObjects { get; private set; } = null!;

		protected virtual PdfDictionary Root => this.Document.Dictionary;

		internal static PdfFileFullWriteBuilder Create(PdfDocument document, PdfFile file)
			=> document.SaveOptions.CrossReferenceType switch
			{
				PdfCrossReferenceType.Table => new PdfFileFullTableReferenceWriteBuilder(document, file),
				PdfCrossReferenceType.Stream => new PdfFileFullStreamReferenceWriteBuilder(document, file),
				_ => throw new NotSupportedException()
			};

		internal PdfFileFullWriteBuilder(PdfDocument document, PdfFile file): base(document, file)
		{
		}

		protected sealed override bool ShouldBuild() => true;

		protected override void BeforeSignatureBuild()
		{
			this.signaturePdfVersion = this.GetSignaturePdfVersion(out var extension, out int level);

			// The extension level is set only when the signature's required version is at or above
			// the requested version.
			if (extension != null && this.signaturePdfVersion.CompareTo(this.Options.Version) >= 0)
			{
				this.Document.SetExtensionLevel(extension, this.signaturePdfVersion.Value, level);
			}

			base.BeforeSignatureBuild();
		}

		protected override void Initialize()
		{
			// The document is loaded fully before its input may be closed or the document is
			// detached from the section it was read from.
			this.Document.Load();

			if (this.Options.CloseInput)
			{
				this.Document.Close();
			}
			else
			{
				this.Document.FileObjects?.FileSection.Documents.Remove(this.Document);
			}

			base.Initialize();

			if (this.Options.UpdateDateInformation)
			{
				// A full write records the build time as the modification date and keeps the
				// creation date.
				this.Document.Info.ModificationDate = this.BuildTime;
			}

			// The snapshot is taken after the date update, so it is collected from the document as
			// modified.
			this.CalculateNewObjects();
		}

		protected override void SetFileSecurity()
		{
			var encryption = this.Options.Encryption;

			PdfDictionary? encryptionDictionary = null;
			IPdfSecurityHandler? securityHandler = null;

			if (encryption != null)
			{
				encryptionDictionary = encryption.Dictionary;
				// The handler is built from the document id's creation string and the requested
				// version; the dictionary is then made deep read-only.
				securityHandler = encryption.CreateSecurityHandler(this.Document.Id.CreationString, this.Options.Version);

				encryptionDictionary.SetDeepReadOnly();

				this.encryptionPdfVersion = encryption.GetPdfVersion(out var extension, out int level);

				if (extension != null && this.encryptionPdfVersion.CompareTo(this.Options.Version) >= 0)
				{
					this.Document.SetExtensionLevel(extension, this.encryptionPdfVersion.Value, level);
				}
			}

			// Always call SetSecurity to clear previous encryption dictionary and handler.
			this.File.SetSecurity(encryptionDictionary, securityHandler);
			base.SetFileSecurity();
		}

		protected PdfIndirectObject? SetTrailerEncryption(PdfFileSection fileSection)
		{
			if (this.File.EncryptionDictionary != null)
			{
				// A clone wrapped in a new indirect object goes into the trailer's Encrypt entry,
				// so the file's own dictionary is not placed in the output.
				var encryptIndirectObject = PdfIndirectObject.Create(this.File.EncryptionDictionary.Clone(false));
				fileSection.Trailer.Source[PdfFileTrailer.EncryptEntryInfo] = encryptIndirectObject;
				return encryptIndirectObject;
			}

			return null;
		}

		/// <summary>
		/// Each snapshot object is locked shallowly; ResetTemporaryReadOnly unlocks each one and
		/// validates it.
		/// </summary>
		protected sealed override void SetTemporaryReadOnly() => this.NewObjects.Execute(obj => obj.SetShallowReadOnly());

		protected sealed override void ResetTemporaryReadOnly() => this.NewObjects.Execute(obj => obj.SetNoneReadOnlyAndValidate());

		protected sealed override PdfFileReader CreateReader() => new(this.File.Stream, this.Options.CreateReaderSettings());

		/// <summary>
		/// Takes the highest of the requested, document, encryption, signature and resolved
		/// versions. For example, a request for 1.4 with encryption needing 1.6 yields 1.6. It
		/// falls back to 1.4 when the chain yields null.
		/// </summary>
		protected virtual PdfVersion CoerceFileHeaderVersion()
			=> this.Options.Version.ToHigher(this.Document.Version)
				.ToHigher(this.encryptionPdfVersion)
				.ToHigher(this.signaturePdfVersion)
				.ToHigher(this.Document.GetResolvedVersion())
			?? PdfVersion.PDF_1_4;

		protected override PdfFileHeader BuildHeader()
		{
			var header = new PdfFileHeader { Version = this.CoerceFileHeaderVersion() };
			this.FileWriter!.WriteFileHeader(header);
			return header;
		}

		private void CalculateNewObjects()
		{
			using var collection = this.Root.GetDescendantIndirectObjects(true);
			this.NewObjects = collection.AsReadOnly();
		}

		protected void AssignIds(IEnumerable<PdfIndirectObject> newFileObjects)
		{
			// Numbering starts at 1, with the document's objects first and then the extra file
			// objects.
			AssignNewObjectNumbers(this.NewObjects.Concat(newFileObjects), 1);
		}

		protected List<PdfFileObjectEntry> CreateFileObjectEntries(int newFileObjectsCount)
		{
			// Capacity covers entry 0, each new object and each extra object. Entry 0 is the free
			// list head with generation 65535, as the PDF format requires.
			return new(1 + this.NewObjects.Count + newFileObjectsCount) { new(0, new(PdfCrossReferenceEntryType.Free, 0, 65535)) };
		}
	}
}
