/*
 * Wraps a PDF signature dictionary of type Sig or DocTimeStamp, exposing its entries as typed
 * properties and working with the signed byte ranges of a saved file. A registered factory wraps
 * existing dictionaries, while Create builds an indirect dictionary with the default Filter. When
 * signing, Contents must be reserved through ContentsLength before BeforeWrite, which checks that,
 * empties ByteRange and refreshes dates; CreateWriter then supplies a writer keyed on the Contents
 * and ByteRange entries. Once the file exists, ComputeHash and OverwriteContent read ByteRange and
 * process the file bytes with the Contents gap left out. The parsed Content is cached and dropped
 * whenever Contents changes.
 */
namespace GemBox.Pdf.Forms
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using GemBox.Cryptography;
	using GemBox.Pdf.Actions;
	using GemBox.Pdf.Objects;
	using GemBox.Pdf.Objects.IO;
	using GemBox.Pdf.Objects.IO.Serialization;
	using GemBox.Pdf.Security;

	#nullable enable

	internal sealed class PdfSignature : PdfObject
	{
		#region Create, constructor and initialize

		/// <summary>
		/// The Type getter and setter accept only these two types, and Content picks the timestamp
		/// form when Type is DocTimeStamp.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfObjectType[] expectedTypes = new[]
		{
			PdfObjectType.Sig,
			PdfObjectType.DocTimeStamp
		};

		/// <summary>
		/// Each entry info gives a key, a value type, a minimum PDF version and a required or
		/// optional flag, and serves as the dictionary indexer key.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo FilterEntryInfo =
			new("Filter", PdfValueTypes.Name, 397, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo SubFilterEntryInfo =
			new("SubFilter", PdfValueTypes.Name, 397, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo ByteRangeEntryInfo =
			new("ByteRange", PdfValueTypes.Array, 397, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo ReferenceEntryInfo =
			new("Reference", PdfValueTypes.Array, 397, PdfVersion.PDF_1_5, PdfValueOptions.Optional, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo NameEntryInfo =
			new("Name", PdfValueTypes.String, 397, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo MEntryInfo =
			new("M", PdfValueTypes.String, 397, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo LocationEntryInfo =
			new("Location", PdfValueTypes.String, 397, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo ReasonEntryInfo =
			new("Reason", PdfValueTypes.String, 397, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo ContactInfoEntryInfo =
			new("ContactInfo", PdfValueTypes.String, 397, PdfVersion.PDF_1_0, PdfValueOptions.Optional, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfDictionaryEntryInfo Prop_BuildEntryInfo =
			new("Prop_Build", PdfValueTypes.Dictionary, 398, PdfVersion.PDF_1_5, PdfValueOptions.Optional, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfDictionaryEntryInfo ContentsEntryInfo =
			new("Contents", PdfValueTypes.String, 397, PdfVersion.PDF_1_0, PdfValueOptions.Required, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfName DefaultFilter = PdfName.Intern("Adobe.PPKLite");

		static PdfSignature()
		{
			PdfBasicCollection.RegisterAttachedObjectFactory(
				PdfObjectFactory.FromDictionary(dictionary =>
					new PdfSignature(dictionary)));
		}

		internal static PdfSignature Create()
		{
			// Only new signatures run Initialize, so the default Filter is written here, while
			// dictionaries wrapped by the factory keep whatever Filter they hold.
			var signature = new PdfSignature(PdfDictionary.CreateIndirect());
			signature.Initialize();
			return signature;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfDictionary dictionary;

		private PdfSignature(PdfDictionary dictionary)
		{
			this.dictionary = dictionary;
			// The back-link from the dictionary lets lookups in the collection layer return this
			// wrapper instead of a bare dictionary.
			this.dictionary.AttachedObject = this;
		}

		internal override void Initialize()
		{
			this.dictionary[PdfSignature.FilterEntryInfo] = PdfSignature.DefaultFilter;
		}

		#endregion

		#region Type and Source

		internal override PdfBasicCollection Source => this.dictionary;

		internal sealed override PdfObjectType Type
		{
			get => this.GetTypeValue(false, expectedTypes);
			set => this.SetTypeValue(value, false, expectedTypes);
		}

		#endregion

		#region Properties

		internal override PdfDictionary Dictionary => this.dictionary;

		public PdfSignatureFormat Format
		{
			// When GetEnum yields null for the SubFilter name, the enum's default value is
			// returned.
			get => PdfEnum.GetEnum<PdfSignatureFormat>((PdfName)this.dictionary[SubFilterEntryInfo]) ?? default;

			internal set => this.dictionary[SubFilterEntryInfo] = PdfEnum.GetName(value);
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfSignatureContent? content;

		public PdfSignatureContent Content
		{
			get
			{
				// Parsed from the raw Contents bytes on first read. Both the ContentsEntry setter
				// and OverwriteContent reset the cache, so the next read parses the new bytes.
				if (this.content == null)
				{
					var contents = this.ContentsEntry.Value.ToArray();
					this.content = this.Type == PdfObjectType.DocTimeStamp ? new PdfTimestampSignatureContent(contents) :
						new PdfSignatureContent(contents);
				}
				return this.content;
			}
			internal set => this.content = value;
		}

		public int ContentsLength
		{
			get => this.ContentsEntry.Length;
			// Reserves space for the signature by replacing Contents with value zero bytes in
			// hexadecimal form, and clears the cached content through the setter. For example,
			// 8192 stores 8192 zero bytes. A negative value makes the array allocation throw
			// OverflowException.
			set => this.ContentsEntry = PdfString.Create(PdfStringForm.Hexadecimal, new byte[value]);
		}

		public DateTimeOffset? Date
		{
			get => (this.dictionary[MEntryInfo] as PdfString)?.ToDate();
			set => this.dictionary[MEntryInfo] = value.ToPdfString();
		}

		public string? Reason
		{
			get => ((PdfString?)this.dictionary[ReasonEntryInfo])?.ToString();
			set => this.dictionary[ReasonEntryInfo] = PdfString.CreateOrNull(value);
		}

		public string? Location
		{
			get => ((PdfString?)this.dictionary[LocationEntryInfo])?.ToString();
			set => this.dictionary[LocationEntryInfo] = PdfString.CreateOrNull(value);
		}

		public string? Name
		{
			// Name and ContactInfo call ToString on whatever value is stored, without a cast to
			// PdfString.
			get => this.dictionary[NameEntryInfo]?.ToString();
			set => this.dictionary[NameEntryInfo] = PdfString.CreateOrNull(value);
		}

		public string? ContactInfo
		{
			get => this.dictionary[ContactInfoEntryInfo]?.ToString();
			set => this.dictionary[ContactInfoEntryInfo] = PdfString.CreateOrNull(value);
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfString ContentsEntry
		{
#nullable disable
			get => this.dictionary.GetValue<PdfString>(PdfSignature.ContentsEntryInfo);
			private set
			{
				this.dictionary[PdfSignature.ContentsEntryInfo] = value;
				this.content = null;
			}
#nullable restore
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool HasByteRange => this.dictionary.ContainsKey(PdfSignature.ByteRangeEntryInfo.Key);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfArray? ByteRangeEntry
		{
#nullable disable
			get => this.dictionary.GetValue<PdfArray>(PdfSignature.ByteRangeEntryInfo);
			set => this.dictionary[PdfSignature.ByteRangeEntryInfo] = value;
#nullable restore
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal long[]? ByteRange
		{
			get
			{
				// Each element is converted to a long, so every element must be a PdfInteger.
				// ComputeHash and OverwriteContent read indices 0 to 3 as the first start and
				// length, then the second start and length.
				var byteRange = this.ByteRangeEntry;
				var values = new long[byteRange.Count];
				for (int i = 0; i < values.Length; i++)
					values[i] = ((PdfInteger)byteRange[i]).LongValue;
				return values;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfArray? Reference
		{
			get => (PdfArray?)this.dictionary[PdfSignature.ReferenceEntryInfo];
			set => this.dictionary[PdfSignature.ReferenceEntryInfo] = value;
		}

		public IList<PdfSignatureLock>? Locks
		{
			get
			{
				// The Reference array is marked shallow read-only before its lock collection is
				// first attached. Later calls return that same attached collection, and null is
				// returned when there is no Reference entry.
				var reference = (PdfArray?)this.dictionary[PdfSignature.ReferenceEntryInfo];
				if (reference != null)
				{
					if (reference.AttachedObject != null)
					{
						return (PdfSignatureLockCollection)reference.AttachedObject;
					}
					else
					{
						reference.SetShallowReadOnlyDirect();
						return reference.GetOrCreateAttachedObject<PdfSignatureLockCollection>();
					}
				}
				return null;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal bool IsAuthorSignature
		{
			get
			{
				// True only when at least one lock carries an AuthorPermission. It is false when
				// there is no Reference entry or no lock has an AuthorPermission.
				var fieldLocks = this.Locks;
				if (fieldLocks == null)
					return false;

				foreach (var fieldLock in fieldLocks)
					if (fieldLock.AuthorPermission != null)
						return true;

				return false;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal PdfFileSection? FileSection => this.dictionary.IndirectRoot.FileObjectId?.EntrySection;

		/// <summary>
		/// The depth is -1 when the indirect root has no file object id, so there is no file
		/// section.
		/// </summary>
		public int FileSectionDepth => this.FileSection?.Depth ?? -1;

		#endregion

		public PdfSignatureValidationResult Validate()
		{
			// A signature not attached to a PdfDocument is reported as Invalid, and the validator
			// is not called.
			var document = this.Source.Root?.AttachedObject as PdfDocument;
			if (document == null)
				return PdfSignatureValidationResult.Invalid;

			var validator = document.SecurityStore.Validator;
			return validator.Validate(this, document);
		}

		public byte[]? ComputeHash(PdfHashAlgorithm hashAlgorithm)
		{
			if (!this.HasByteRange)
				return null;

			var document = this.Source.Root?.AttachedObject as PdfDocument;
			if (document == null)
				return null;

			var file = document.FileObjects?.FileSection.File;
			if (file == null)
				return null;

			// ByteRange offsets are relative to the file header. With the header at 0 and
			// ByteRange [0, 1000, 9000, 500], the hash covers bytes 0–999 and 9000–9499 and skips
			// the Contents gap at 1000–8999. With the header at 10, the start becomes 10 and the
			// end 9010. The first range must begin exactly at the header, otherwise null is
			// returned.
			var byteRange = this.ByteRange!;
			long headerPosition = file.Header.Position;
			long signatureStart = byteRange[0] + headerPosition;
			long signatureLength = byteRange[1];
			long signatureEnd = byteRange[2] + headerPosition;
			long signatureTailLength = byteRange[3];
			if (signatureStart != headerPosition)
				return null;

			var stream = file.Stream;
			stream.Position = signatureStart;

			// The source stream is positioned at the start first. The combined stream of the two
			// ranges is disposed when the method ends.
			using var inputStream = PdfSignedFileWriter.GetFileStreamWithoutContents(
				stream, signatureLength, signatureEnd, signatureTailLength);
			return HashAlgorithmOids.ComputeHash(hashAlgorithm.ToString(), inputStream);
		}

		internal void SetProp_Build(string? name, string? rex)
		{
			// When both values are empty, any existing Prop_Build entry is left unchanged.
			// Otherwise the entry becomes a dictionary with an App dictionary holding Name as a
			// PdfName and REx as a string, each only if it is non-empty.
			if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(rex))
				return;

			var appDictionary = PdfDictionary.Create(3);

			if (!string.IsNullOrEmpty(name))
				appDictionary.Add(PdfName.Create("Name"), PdfName.Create(name));

			if (!string.IsNullOrEmpty(rex))
				appDictionary.Add(PdfName.Create("REx"), PdfString.Create(rex));

			var buildDictionary = PdfDictionary.Create(1);
			buildDictionary.Add(PdfName.Create("App"), appDictionary);

			this.dictionary[PdfSignature.Prop_BuildEntryInfo] = buildDictionary;
		}

		internal void BeforeWrite(DateTimeOffset buildTime,
			IPdfSigner signerOrTimestamper, PdfSignatureAppearance appearance)
		{
			// ContentsLength must have been set first. Because a byte range digest is in use,
			// every value in the signature dictionary must be direct.
			if (!this.dictionary.ContainsKey(PdfSignature.ContentsEntryInfo.Key))
				throw new InvalidOperationException(Messages.SignatureContentsNotInitialized(
					"ContentsLength", nameof(PdfSignature), nameof(PdfSignatureField)));

			if (this.dictionary.HasIndirectChild())
				throw new InvalidOperationException("When a byte range digest is present in a signature, all values in the signature dictionary shall be direct objects.");

			// ByteRange is left as an empty array with capacity for four values. Its key is handed
			// to the writer that CreateWriter builds.
			var byteRangeDictionary = this.ByteRangeEntry;
			if (byteRangeDictionary == null)
				this.ByteRangeEntry = PdfArray.Create(4);
			else if (byteRangeDictionary.Count > 0)
				byteRangeDictionary.Clear();

			// Dates change only for a PdfSigner with UpdateDate set. signer.Date is replaced only
			// if it already has a value, and M only if the entry exists. The appearance is redrawn
			// only when it is visible, shows a date, and has a date from itself or the signer; its
			// own Date is replaced only when it was explicitly specified.
			if (signerOrTimestamper is PdfSigner signer && signer.UpdateDate)
			{
				if (signer.Date != null)
					signer.Date = buildTime;

				if (this.dictionary.ContainsKey(PdfSignature.MEntryInfo.Key))
					this.Date = buildTime;

				if (appearance.IsVisible && appearance.IsDateVisible &&
					(appearance.Date ?? signer.Date) != null)
				{
					if (appearance.IsDateSpecified)
						appearance.Date = buildTime;

					appearance.Update(true);
				}
			}
		}

		internal PdfSignedFileWriter CreateWriter(Stream stream, PdfFileWriterSettings settings) => new(
			this.dictionary, PdfSignature.ContentsEntryInfo.Key, PdfSignature.ByteRangeEntryInfo.Key, stream, settings);

		internal bool OverwriteContent(IPdfSigner signer)
		{
			if (!this.HasByteRange)
				return false;

			var document = this.Source.Root?.AttachedObject as PdfDocument;
			if (document == null)
				return false;

			var file = document.FileObjects?.FileSection.File;
			if (file == null)
				return false;

			// The same ByteRange reading and header check as in ComputeHash. Any mismatch, or a
			// missing ByteRange, document or file, returns false without writing anything.
			var byteRange = this.ByteRange!;
			long headerPosition = file.Header.Position;
			long signatureStart = byteRange[0] + headerPosition;
			long signatureLength = byteRange[1];
			long signatureEnd = byteRange[2] + headerPosition;
			long signatureTailLength = byteRange[3];
			if (signatureStart != headerPosition)
				return false;

			var stream = file.Stream;
			stream.Position = signatureStart;

			using var inputStream = PdfSignedFileWriter.GetFileStreamWithoutContents(
				stream, signatureLength, signatureEnd, signatureTailLength);
			using (var writer = this.CreateWriter(stream, document.SaveOptions.CreateWriterSettings()))
				writer.WriteContents(signer.ComputeSignature(inputStream), headerPosition + signatureLength);

			// Clearing the cache makes the next Content read parse the newly written bytes.
			this.content = null;
			return true;
		}
	}
}
