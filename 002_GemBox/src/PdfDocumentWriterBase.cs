/*
 * Base for writers that save a whole PDF document: CreateWriter picks the table or stream
 * cross-reference writer from the save options, and the overrides supply steps of the save
 * sequence in PdfWriterBase. PrepareIdentityAndInfo loads the document, closes or detaches its
 * input, stamps the modification date and collects the indirect objects reachable from the trailer
 * dictionary, which later steps number and flag. ApplySignature and WriteTrailer record the
 * versions that signing and encryption need. GetOutputVersion reads those versions, so those steps
 * must run before CreateHeader to affect the header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Pdf;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Security;

internal abstract class PdfDocumentWriterBase : PdfWriterBase
{
	/// <summary>
	/// Set only in WriteTrailer and only when encryption is configured, otherwise null.
	/// </summary>
	private PdfVersion? encryptionVersion;
	private PdfVersion? signatureVersion;
	/// <summary>
	/// Filled by LoadIndirectObjects and null until PrepareIdentityAndInfo has run.
	/// </summary>
	private IList<PdfIndirectObject> indirectObjects;

	internal PdfDocumentWriterBase(PdfDocument document, DocumentContext context) : base(document, context)
	{
	}

	protected IList<PdfIndirectObject> IndirectObjects
	{
		get
		{
			return this.indirectObjects;
		}
		private set
		{
			this.indirectObjects = value;
		}
	}

	protected virtual PdfDictionary CreateTrailerDictionary()
	{
		return base.GetDocument().GetDictionary();
	}

	/// <summary>
	/// Only the table and stream kinds are handled, and any other value throws
	/// NotSupportedException.
	/// </summary>
	internal static PdfDocumentWriterBase CreateWriter(PdfDocument document, DocumentContext context)
	{
		switch (document.SaveOptions.CrossReferenceType)
		{
		case PdfCrossReferenceType.Table:
			return new TableXrefDocumentWriter(document, context);
		case PdfCrossReferenceType.Stream:
			return new ObjectStreamWriter(document, context);
		default:
			throw new NotSupportedException();
		}
	}

	protected sealed override bool IsFullSave()
	{
		return true;
	}

	protected override void ApplySignature()
	{
		PdfName extensionName;
		int extensionLevel;
		this.signatureVersion = base.GetEncryptionVersion(out extensionName, out extensionLevel);

		// A developer extension is declared only when signing names one and its version compares
		// at or above the requested save version.
		if (extensionName != null && PdfVersionCodec.Compare(this.signatureVersion, this.GetSaveOptions().Version) >= 0)
		{
			this.GetDocument().SetDeveloperExtension(extensionName, this.signatureVersion.Value, extensionLevel);
		}

		base.ApplySignature();
	}

	protected override void PrepareIdentityAndInfo()
	{
		// Loading happens first, so the objects are in memory before the input is closed or
		// detached below.
		this.GetDocument().Load();

		var updateDates = this.GetSaveOptions().UpdateDateInformation;
		// Info is fetched now and stamped after the base step; when dates are not updated it stays
		// null and is never touched.
		var info = updateDates ? this.GetDocument().Info : null;

		if (this.GetSaveOptions().CloseInput)
		{
			this.GetDocument().Close();
		}
		else
		{
			// With the input kept open, the document is detached from the table cache instead, and
			// this is skipped when there is no document context.
			this.GetDocument().DocumentContext?.Xref.GetTableCache().Detach(this.GetDocument());
		}

		base.PrepareIdentityAndInfo();

		if (updateDates)
		{
			// Saving stamps the save time as the modification date and keeps the creation date.
			info.ModificationDate = this.GetSaveTime();
		}

		// Objects are collected last, after the base step and the date update.
		this.LoadIndirectObjects();
	}

	protected override void WriteTrailer()
	{
		var encryption = this.GetSaveOptions().Encryption;
		PdfDictionary encryptionDictionary = null;
		StreamFilter filter = null;

		if (encryption != null)
		{
			encryptionDictionary = encryption.GetDictionary();
			filter = encryption.EncryptString(this.GetDocument().Id.ToPdfString(), this.GetSaveOptions().Version);

			encryptionDictionary.MakeDeep();

			PdfName extensionName;
			int extensionLevel;

			this.encryptionVersion = encryption.GetRequiredVersion(out extensionName, out extensionLevel);

			if (extensionName != null && PdfVersionCodec.Compare(this.encryptionVersion, this.GetSaveOptions().Version) >= 0)
			{
				this.GetDocument().SetDeveloperExtension(extensionName, this.encryptionVersion.Value, extensionLevel);
			}
		}

		// Runs in every case, and without encryption both arguments are null.
		this.GetContext().Initialize(encryptionDictionary, filter);

		base.WriteTrailer();
	}

	protected PdfIndirectObject AddClonedObject(XrefSection section)
	{
		// When the context holds an encryption dictionary, a clone becomes a new indirect object
		// that the trailer's Encrypt entry points to; otherwise null is returned and nothing is
		// added.
		if (this.GetContext().GetDictionary() != null)
		{
			var clone = PdfIndirectObject.Create((PdfBasicObject)this.GetContext().GetDictionary().Clone(false));

			section.Entries.GetTrailerDictionary().SetEntry(PdfName.Encrypt, clone);

			return clone;
		}

		return null;
	}

	protected sealed override void PrepareObjectsForSave()
	{
		// Pairs with DebugCheckAfterSave, which calls ResetChildrenState on the same objects.
		EnumerableExtensions.ForEachItem(this.IndirectObjects, static item => item.SetChildrenShallow());
	}

	protected sealed override void DebugCheckAfterSave()
	{
		EnumerableExtensions.ForEachItem(this.IndirectObjects, static item => item.ResetChildrenState());
	}

	protected sealed override PdfDocumentParser CreateOutputContext()
	{
		return new PdfDocumentParser(this.GetContext().GetSource(), this.GetSaveOptions().CreateLoadOptions());
	}

	protected virtual PdfVersion GetOutputVersion()
	{
		var requestedVersion = PdfVersionCodec.Max(this.GetSaveOptions().Version, this.GetDocument().Version);
		var securedVersion = PdfVersionCodec.Max(PdfVersionCodec.Max(requestedVersion, this.encryptionVersion), this.signatureVersion);

		// If every version combined through PdfVersionCodec.Max comes out null, PDF 1.4 is used.
		return PdfVersionCodec.Max(securedVersion, this.GetDocument().GetMinimumVersion()) ?? PdfVersion.PDF_1_4;
	}

	protected override PdfHeader CreateHeader()
	{
		var header = new PdfHeader();
		header.SetVersion(this.GetOutputVersion());

		// The header is written as soon as it is built, so the output version must be final by
		// this call.
		this.Writer.WriteHeader(header);

		return header;
	}

	private void LoadIndirectObjects()
	{
		using (var collection = this.CreateTrailerDictionary().CreateTraversalContext(true))
		{
			this.IndirectObjects = collection.AsReadOnlyList();
		}
	}

	protected void AppendObjects(IEnumerable<PdfIndirectObject> objects)
	{
		// Numbering starts at 1, with the collected objects first and the passed objects after
		// them.
		PdfWriterBase.NumberObjects(this.IndirectObjects.Concat(objects), 1);
	}

	protected List<XrefEntry> CreateXrefEntries(int additionalCount)
	{
		// Capacity covers entry 0, every collected object and the extra entries; for example, 10
		// objects and 2 extra give 13. Entry 0 is the free list head with generation 65535, as the
		// PDF cross-reference format requires.
		return new List<XrefEntry>(1 + this.IndirectObjects.Count + additionalCount) { new XrefEntry(0, new PackedCode(XrefEntryType.Free, 0, 65535)) };
	}
}
