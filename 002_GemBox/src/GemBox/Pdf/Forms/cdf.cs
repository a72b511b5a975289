/*
 * Wraps a PDF signature dictionary and the parsed signature bytes it holds, along with lock and
 * signature-policy objects. PdfSignature reads and writes entries of its backing PdfDictionary
 * through PdfPropertyInfo descriptors. It lazily builds a PdfSignatureContent from the contents
 * entry, picking the subclass by Format. Once a byte range entry with at least four integers
 * exists, it reads the two signed ranges from the document's last section source, either to hash
 * them or to write a computed signature into the gap between them. PdfSignatureContent decodes its
 * raw bytes once and derives format, algorithms, timestamp token and validation data from that
 * parse.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Security;

namespace GemBox.Pdf.Forms
{
	/// <summary>
	/// Represents a PDF signature dictionary.
	/// </summary>
	public sealed partial class PdfSignature : PdfObject
	{
		#region Constructors

		/// <summary>
		/// Registers a factory with PdfBasicCollection that wraps a PdfDictionary in a
		/// PdfSignature. The static constructor runs this once, before the type is first used.
		/// </summary>
		static PdfSignature()
		{
			PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfSignature>(source => new PdfSignature(source)));
		}

		/// <summary>
		/// Setting State to this instance links the raw dictionary back to its wrapper. Validate,
		/// WriteSignature and ComputeHash use the same State link to find the owning PdfDocument.
		/// </summary>
		private PdfSignature(PdfDictionary source)
		{
			this.dictionary = source;
			this.dictionary.State = this;
		}

		/// <summary>
		/// Creates a fresh indirect dictionary and calls Initialize, so the type entry is present
		/// from the start.
		/// </summary>
		internal static PdfSignature CreateEmpty()
		{
			var instance = new PdfSignature(PdfDictionary.CreateIndirect(0));
			instance.Initialize();

			return instance;
		}

		#endregion

		#region Base Overrides

		internal override PdfBasicCollection Source => this.dictionary;

		internal override PdfDictionary GetDictionary() => this.dictionary;

		/// <summary>
		/// Writes SignatureTypeName under the TypeCore entry. This is the only entry a new
		/// signature gets before callers fill the rest.
		/// </summary>
		internal override void Initialize() => this.dictionary.SetEntry(TypeCore, SignatureTypeName);

		/// <summary>
		/// Both role accessors delegate to PdfObjectExtensions with KnownTags and the same false
		/// argument, so reading and writing stay symmetric.
		/// </summary>
		internal sealed override PdfObjectRole GetState2() => PdfObjectExtensions.GetFlagValue(this, false, KnownTags);

		internal sealed override void SetState2(PdfObjectRole value) => PdfObjectExtensions.SetFlagValue(this, value, false, KnownTags);

		#endregion

		#region Implementation

		/// <summary>
		/// Holds the two roles passed to the role flag helpers above.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfObjectRole[] KnownTags = { PdfObjectRole.Sig, PdfObjectRole.DocTimeStamp };

		/// <summary>
		/// Each descriptor below pairs an entry name from the resource table with an expected
		/// object type, a minimum PDF version and a requirement level. GetEntry, SetEntry and the
		/// key lookups go through these descriptors.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfPropertyInfo TypeCore = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898147736), PdfObjectType.Name,
			475, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfPropertyInfo SubFilterCore = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898147725), PdfObjectType.Name,
			475, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);

		/// <summary>
		/// Marked Required and typed string-or-array. GetCertificateData reads it when Content
		/// builds PKCS1 content.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfPropertyInfo CertCore = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898325313),
			PdfObjectType.StringOrArray, 476, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfPropertyInfo ByteRangeCore = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898147773),
			PdfObjectType.Array, 476, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);

		/// <summary>
		/// Flagged PDF_1_5, the same as BuildPropertiesCore. It is read and written only through
		/// GetSignatureReferences and SetSignatureReferences.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfPropertyInfo ReferenceCore = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898324438),
			PdfObjectType.Array, 476, PdfVersion.PDF_1_5, PdfEntryRequirement.Optional, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfPropertyInfo NameCore = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898283251),
			PdfObjectType.String, 476, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfPropertyInfo DateCore = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898417241),
			PdfObjectType.String, 476, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfPropertyInfo LocationCore = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898147757),
			PdfObjectType.String, 476, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfPropertyInfo ReasonCore = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898147804),
			PdfObjectType.String, 476, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfPropertyInfo ContactInfoCore = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898147793),
			PdfObjectType.String, 476, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfPropertyInfo BuildPropertiesCore = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898147779),
			PdfObjectType.Dictionary, 477, PdfVersion.PDF_1_5, PdfEntryRequirement.Optional, null);

		/// <summary>
		/// Internal rather than private, and also passed by name to ByteRangeStream in
		/// CreateByteRangeStream. ApplySigningDate throws if this entry is absent.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfPropertyInfo ContentsKey = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898153578),
			PdfObjectType.String, 476, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfName SignatureTypeName = PdfName.CreateStatic(PdfResourceStrings.ResolveString(1898147820));

		/// <summary>
		/// Backing dictionary for every entry this class exposes. It is set once in the
		/// constructor.
		/// </summary>
		private readonly PdfDictionary dictionary;

		/// <summary>
		/// Cache for Content. SetContentsString and WriteSignature reset it to null so the next
		/// read re-parses the new bytes, and SetContent can replace it directly.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)] private PdfSignatureContent content;

		/// <summary>
		/// Stores the format as a PDF name in the SubFilterCore entry.
		/// </summary>
		internal void SetSubFilter(PdfSignatureFormat format) => this.dictionary.SetEntry(SubFilterCore, EnumHelper.ToPdfName(format));

		#endregion

		#region Properties

		/// <summary>
		/// Gets the signature content.<br />
		/// For a signature to be valid, the content has to match a particular format.
		/// </summary>
		public PdfSignatureContent Content
		{
			// Builds the content once and caches it. With PKCS1 the value is PdfSignatureValue,
			// which also receives the certificate entry. With RFC3161 it is ByteSignatureContent.
			// Any other format gets the base class, which works out its own format by parsing.
			get
			{
				if (this.content == null)
				{
					// The bytes of the contents entry are materialized into an array, and the
					// content object keeps that array.
					var contentBytes = this.GetContentBuffer().GetByteSegment().ToArray();

					switch (this.Format)
					{
						case PdfSignatureFormat.PKCS1:
							this.content = new PdfSignatureValue(contentBytes, this.GetCertificateData());
							break;

						case PdfSignatureFormat.RFC3161:
							this.content = new ByteSignatureContent(contentBytes);
							break;

						default:
							this.content = new PdfSignatureContent(contentBytes);
							break;
					}
				}

				return this.content;
			}
		}

		/// <summary>
		/// Replaces the cached content without touching the dictionary, so Content returns this
		/// value until the contents string is replaced.
		/// </summary>
		internal void SetContent(PdfSignatureContent value) => this.content = value;

		/// <summary>
		/// Gets or sets the length of the <see cref="Content"/>.<br />
		/// Setting the length reserves a zero-filled hexadecimal string of the given length.
		/// </summary>
		public int ContentsLength
		{
			// Setting the length writes a hexadecimal string of that many zero bytes and drops the
			// cached content. For example, 8192 reserves 8192 zero bytes, which appear as 16384
			// hex digits. A negative value makes the array allocation throw OverflowException.
			get => this.GetContentBuffer().Length;
			set => this.SetContentsString(PdfString.CreateFromBytes(PdfStringForm.Hexadecimal, new byte[value]));
		}

		/// <summary>
		/// Gets or sets the <see cref="PdfSignature"/> signing date.
		/// </summary>
		public DateTimeOffset? Date
		{
			get
			{
				// Returns null both when the entry is missing and when it holds something other
				// than a PdfString.
				if (!(this.dictionary.GetEntry(DateCore) is PdfString sourceValue))
					return null;

				return PdfExtensions.ToDateTimeOffset(sourceValue);
			}
			// The whole value, including a null, goes through PdfExtensions.ToPdfString before it
			// is stored.
			set => this.dictionary.SetEntry(DateCore, PdfExtensions.ToPdfString(value));
		}

		/// <summary>
		/// Gets or sets the reason for signing document.
		/// </summary>
		public string Reason
		{
			// Casts the entry to PdfString. A missing entry yields null through the
			// null-conditional call.
			get => ((PdfString)this.dictionary.GetEntry(ReasonCore))?.ToString();
			set => this.dictionary.SetEntry(ReasonCore, PdfString.CreateOrNull(value));
		}

		/// <summary>
		/// Gets or sets the signing location or host name.
		/// </summary>
		public string Location
		{
			get => ((PdfString)this.dictionary.GetEntry(LocationCore))?.ToString();
			set => this.dictionary.SetEntry(LocationCore, PdfString.CreateOrNull(value));
		}

		/// <summary>
		/// Gets or sets the name of the person signing the document.
		/// </summary>
		public string Name
		{
			// Unlike Reason and Location, this getter calls ToString on the entry without a
			// PdfString cast. ContactInfo below does the same.
			get => (this.dictionary.GetEntry(NameCore))?.ToString();
			set => this.dictionary.SetEntry(NameCore, PdfString.CreateOrNull(value));
		}

		/// <summary>
		/// Gets or sets the information provided to enable the recipient to contact the signer to verify the signature.
		/// For example, a phone number.
		/// </summary>
		public string ContactInfo
		{
			get => (this.dictionary.GetEntry(ContactInfoCore))?.ToString();
			set => this.dictionary.SetEntry(ContactInfoCore, PdfString.CreateOrNull(value));
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Replacing the contents invalidates the cached Content, so the next read re-parses the
		/// new bytes.
		/// </summary>
		private void SetContentsString(PdfString bytes)
		{
			this.dictionary.SetEntry(ContentsKey, bytes);
			this.content = null;
		}

		internal PdfBasicObject GetCertificateData() => this.dictionary.GetEntry(CertCore);

		internal void SetCertificateData(PdfBasicObject value) => this.dictionary.SetEntry(CertCore, value);

		/// <summary>
		/// Checks only whether the key exists. An empty array still counts, which is the state
		/// ApplySigningDate leaves behind.
		/// </summary>
		private bool HasByteRange()
		{
			return this.dictionary.ContainsKey(ByteRangeCore.GetPdfName());
		}

		private void SetByteRange(PdfArray value) => this.dictionary.SetEntry(ByteRangeCore, value);

		/// <summary>
		/// Converts each array element to a long. Every element must be a PdfInteger, otherwise the
		/// cast throws InvalidCastException. For example, [0 1000 9192 500] becomes {0, 1000, 9192,
		/// 500}.
		/// </summary>
		internal long[] GetByteRange()
		{
			var byteRange = this.GetByteRangeArray();
			var result = new long[byteRange.Count];

			for (var i = 0; i < result.Length; i++)
				result[i] = ((PdfInteger) byteRange[i]).ToLong();

			return result;
		}

		internal PdfArray GetSignatureReferences() => (PdfArray) this.dictionary.GetEntry(ReferenceCore);
		
		internal void SetSignatureReferences(PdfArray value) => this.dictionary.SetEntry(ReferenceCore, value);

		/// <summary>
		/// Returns true as soon as one lock reports an AuthorPermission, which only DocMDP locks
		/// do. Null Locks or an empty collection give false.
		/// </summary>
		internal bool HasPermissionLock()
		{
			var locks = this.Locks;

			if (locks == null)
				return false;

			foreach (var pdfSignatureLock in locks)
				if (pdfSignatureLock.AuthorPermission.HasValue)
					return true;

			return false;
		}

		/// <summary>
		/// The xref section of the indirect object holding this dictionary. It is null when the
		/// dictionary has no reference.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal XrefSection SignatureSection => this.dictionary.FindIndirectObject().Reference?.Section;

		/// <summary>
		/// Writes nothing if both name and text are empty. Otherwise it builds a nested dictionary:
		/// one outer entry whose value holds the name as a PdfName and the text as a PdfString,
		/// each only when non-empty. The result replaces any existing BuildPropertiesCore entry.
		/// </summary>
		internal void SetBuildProperties(string name, string text)
		{
			if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(text))
				return;

			var filter = PdfDictionary.Create(3);

			if (!string.IsNullOrEmpty(name))
				filter.Add(PdfName.Create(PdfResourceStrings.ResolveString(1898283251)), PdfName.Create(name));

			if (!string.IsNullOrEmpty(text))
				filter.Add(PdfName.Create(PdfResourceStrings.ResolveString(1898146840)), PdfString.Create(text));

			var buildProperties = PdfDictionary.Create(1);
			buildProperties.Add(PdfName.Create(PdfResourceStrings.ResolveString(1898146834)), filter);

			this.dictionary.SetEntry(BuildPropertiesCore, buildProperties);
		}

		/// <summary>
		/// Prepares the dictionary for signing. The contents entry must already exist, for example
		/// via ContentsLength, and no child may be dirty; otherwise it throws
		/// InvalidOperationException. It then leaves an empty byte range array in place. When a
		/// PdfSigner asks for date updates, it also stamps the given date.
		/// </summary>
		internal void ApplySigningDate(DateTimeOffset date, SignatureHandler handler, PdfSignatureField field)
		{
			if (!this.dictionary.ContainsKey(ContentsKey.GetPdfName()))
				throw new InvalidOperationException(PdfExceptionMessages.FormatProperty(PdfResourceStrings.ResolveString(1898146820),
					PdfResourceStrings.ResolveString(1898146865), PdfResourceStrings.ResolveString(1898146908)));

			if (this.dictionary.HasDirtyChild())
				throw new InvalidOperationException(PdfResourceStrings.ResolveString(1898146884));

			// The byte range is either created with room for four values or emptied. Either way
			// the key exists afterwards, so HasByteRange turns true while GetByteRange would
			// return an empty array until the array is filled.
			var byteRange = this.GetByteRangeArray();

			if (byteRange == null)
				this.SetByteRange(PdfArray.Create(4));
			else if (byteRange.Count > 0)
				byteRange.Clear();

			// The signer's Date is overwritten only if it already had a value, and the
			// dictionary's date entry only if it already exists. The field then receives the
			// possibly null signer date together with the new date.
			if (handler is PdfSigner signer && signer.UpdateDate)
			{
				if (signer.Date.HasValue)
					signer.Date = date;

				if (this.dictionary.ContainsKey(DateCore.GetPdfName()))
					this.Date = date;

				field.UpdateAppearanceDates(signer.Date, date);
			}
		}

		/// <summary>
		/// Wraps the stream with the names of the contents and byte range entries, which
		/// WriteSignature uses to locate where to write.
		/// </summary>
		internal ByteRangeStream CreateByteRangeStream(Stream stream, ImageDecodeOptions options)
		{
			return new ByteRangeStream(this.dictionary, ContentsKey.GetPdfName(), ByteRangeCore.GetPdfName(), stream, options);
		}

		/// <summary>
		/// Returns false instead of throwing in four cases: the byte range is missing, the
		/// dictionary is not owned by a PdfDocument, there is no section context, or the first
		/// range does not start at the section start. Byte range values are relative to that
		/// section's start offset.
		/// </summary>
		internal bool WriteSignature(SignatureHandler handler)
		{
			if (!this.HasByteRange())
				return false;

			if (this.Source.ContainingDictionary?.State is not PdfDocument document)
				return false;

			var context = document.DocumentContext?.LastSection.GetDocument();

			if (context == null)
				return false;

			// Worked example: with offset 100 and range [0 1000 9192 500], the signed bytes are
			// 100..1099 and 9292..9791, and the gap 1100..9291 holds the contents string.
			var byteRange = this.GetByteRange();
			var offset = context.GetInfo().GetStartOffset();
			var firstStart = byteRange[0] + offset;
			var firstLength = byteRange[1];
			var secondStart = byteRange[2] + offset;
			var secondLength = byteRange[3];

			// The first signed range must begin exactly at the section start, so byteRange[0] has
			// to be 0.
			if (firstStart != offset)
				return false;

			Stream source = context.GetSource();
			// Positioned before the range stream is created, which reads from the current source
			// position.
			source.Position = firstStart;

			// The signature is computed over both ranges and written at offset + firstLength,
			// which is the start of the gap (1100 in the example above).
			using (var signedStream = ByteRangeStream.Create(source, firstLength, secondStart, secondLength))
			using (var writer = this.CreateByteRangeStream(source, document.SaveOptions.GetDecodeOptions()))
				writer.WriteContents(handler.ComputeSignature(signedStream), offset + firstLength);

			// The contents bytes just changed, so the cached Content is dropped.
			this.content = null;
			return true;
		}

		#endregion

		#region Public methods and Properties

		/// <summary>
		/// Gets the depth of the file's section containing this signature.<br />
		/// If the section is unknown, the return value is <c>-1</c>.
		/// </summary>
		public int FileSectionDepth => this.SignatureSection?.GetDepth() ?? -1;

		/// <summary>
		/// Validates the <see cref="PdfSignature"/> and returns the result.
		/// </summary>
		public PdfSignatureValidationResult Validate()
		{
			// A dictionary whose container is not a PdfDocument cannot be checked against document
			// data. Otherwise the work is handed to the document's validation manager.
			if (this.Source.ContainingDictionary?.State is not PdfDocument document)
			{
				// The signature is not part of a document.
				return PdfSignatureValidationResult.Invalid;
			}

			var validationResult = document.SecurityStore.GetValidationManager().Validate(this, document);

			return validationResult;
		}

		/// <summary>
		/// Computes the hash of the signed byte ranges of the document using the specified hash algorithm.
		/// </summary>
		/// <param name="hashAlgorithm">The hash algorithm.</param>
		/// <returns>The computed hash, or <c>null</c> if the signed byte ranges are not available.</returns>
		public byte[] ComputeHash(PdfHashAlgorithm hashAlgorithm)
		{
			// Uses the same range checks and offset arithmetic as WriteSignature, but reports
			// failure as null. Nothing is written.
			if (!this.HasByteRange())
				return null;

			if (this.Source.ContainingDictionary?.State is not PdfDocument document)
				return null;

			var context = document.DocumentContext?.LastSection.GetDocument();

			if (context == null)
				return null;

			var byteRange = this.GetByteRange();
			var offset = context.GetInfo().GetStartOffset();
			var firstStart = byteRange[0] + offset;
			var firstLength = byteRange[1];
			var secondStart = byteRange[2] + offset;
			var secondLength = byteRange[3];

			if (firstStart != offset)
				return null;

			var source = context.GetSource();
			source.Position = firstStart;

			// The algorithm is passed to BinaryText by its enum name, and the hash covers only the
			// two signed ranges.
			using (var stream = ByteRangeStream.Create(source, firstLength, secondStart, secondLength))
				return BinaryText.ComputeHash(hashAlgorithm.ToString(), stream);
		}

		#endregion
	}

	/// <summary>
	/// Represents <see cref="PdfSignature"/> content.
	/// </summary>
	public partial class PdfSignatureContent
	{
		#region Constructors

		/// <summary>
		/// Keeps the reference to the given array as is; the array is not copied.
		/// </summary>
		internal PdfSignatureContent(byte[] rawData) => this.rawData = rawData;

		#endregion

		#region Implementation

		/// <summary>
		/// Raw bytes of the contents entry. Every parse and every fallback in this class starts
		/// from these bytes.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly byte[] rawData;

		/// <summary>
		/// Parse cache. It is filled on the first successful GetParsedData call.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ParseResult signedData;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfCertificate signerCertificate;

		/// <summary>
		/// Serves as the "already validated" flag. The same ValidateSignature call also fills
		/// signerCertificate.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PdfSignatureValidationInfo validationInfo;

		/// <summary>
		/// CachedValue separates "not computed yet" from a computed null result, via IsInitialized.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private CachedValue<PdfSignaturePolicyIdentifier> policyIdentifier;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private CachedValue<ByteSignatureContent> timestampToken;

		/// <summary>
		/// The base class is never a timestamp. Subclasses override this, and every timestamp
		/// branch below depends on it.
		/// </summary>
		internal virtual bool IsTimestamp() => false;

		/// <summary>
		/// Decodes once and caches the result. If decoding throws, nothing is cached, so each later
		/// call retries and throws again.
		/// </summary>
		private protected ParseResult GetParsedData()
		{
			return this.signedData ??= HashAlgorithmRegistry.CertificateInterop.DecodeSignedData(this.rawData, true, false);
		}

		/// <summary>
		/// Picks the format from the parsed header. A timestamp content type gives RFC3161, and any
		/// other type except the one signed-data identifier gives Unknown. Non-empty header raw
		/// bytes give PKCS7_SHA1. Otherwise the single signer's attributes decide between CAdES and
		/// PKCS7.
		/// </summary>
		internal virtual PdfSignatureFormat GetFormat()
		{
			var signedData = this.GetParsedData();
			var header = signedData.GetHeader();
			var contentType = header.GetOid().Value;

			// Timestamp token (not PDF signature).
			if (contentType == PdfResourceStrings.ResolveString(1898331492))
				return PdfSignatureFormat.RFC3161;

			if (contentType != PdfResourceStrings.ResolveString(1898331470))
				return PdfSignatureFormat.Unknown;

			if (header.GetRawBytes().Length != 0)
				return PdfSignatureFormat.PKCS7_SHA1;

			// Single throws InvalidOperationException when there are zero signers or more than
			// one. TryGetFormat turns that into Unknown.
			var signerInfo = signedData.GetResources().Single();

			if (signerInfo.GetAttribute(PdfResourceStrings.ResolveString(1898328722), true) != null ||
				signerInfo.GetAttribute(PdfResourceStrings.ResolveString(1898328788), true) != null)
			{
				return PdfSignatureFormat.CAdES;
			}

			return PdfSignatureFormat.PKCS7;
		}

		/// <summary>
		/// Any exception from parsing or format detection becomes Unknown, which keeps ToString
		/// from throwing.
		/// </summary>
		internal PdfSignatureFormat TryGetFormat()
		{
			try
			{
				return this.GetFormat();
			}
			catch
			{
				return PdfSignatureFormat.Unknown;
			}
		}

		/// <summary>
		/// Gets the signer certificate.
		/// </summary>
		public PdfCertificate SignerCertificate
		{
			// SignerCertificate and ValidationInfo share one lazy ValidateSignature call.
			// Whichever is read first fills both fields.
			get
			{
				if (this.validationInfo == null)
					this.validationInfo = this.ValidateSignature(out this.signerCertificate);

				return this.signerCertificate;
			}
		}

		/// <summary>
		/// Gets the validation information.
		/// </summary>
		public PdfSignatureValidationInfo ValidationInfo
		{
			get
			{
				if (this.validationInfo == null)
					this.validationInfo = this.ValidateSignature(out this.signerCertificate);

				return this.validationInfo;
			}
		}

		/// <summary>
		/// Gets the hash algorithm.
		/// </summary>
		public PdfHashAlgorithm HashAlgorithm
		{
			// Maps the digest algorithm identifier of the single signer to the enum. Timestamp
			// content returns Unknown without parsing.
			get
			{
				// Timestamp Token.
				if (this.IsTimestamp())
					return PdfHashAlgorithm.Unknown;

				return
					HashAlgorithmRegistry.ParseHashAlgorithm(
						this.GetParsedData().GetResources().Single().GetDigestAlgorithm().Value);
			}
		}

		/// <summary>
		/// Gets the RSA signature padding.
		/// </summary>
		/// <remarks>
		/// <c>null</c> is returned when the signature algorithm is not recognized as one of the RSA algorithms.
		/// </remarks>
		public PdfRSASignaturePadding RSASignaturePadding
		{
			// Timestamp content always reports Pkcs1. Otherwise six algorithm identifiers map to
			// Pkcs1, one maps to Pss, and anything else gives null.
			get
			{
				// Timestamp Token.
				if (this.IsTimestamp())
					return PdfRSASignaturePadding.Pkcs1;

				var signatureAlgorithm = this.GetParsedData().GetResources().Single().GetSignatureAlgorithm().Value;

				if (signatureAlgorithm == PdfResourceStrings.ResolveString(1898331329) ||
					signatureAlgorithm == PdfResourceStrings.ResolveString(1898327745) ||
					signatureAlgorithm == PdfResourceStrings.ResolveString(1898329654) ||
					signatureAlgorithm == PdfResourceStrings.ResolveString(1898327815) ||
					signatureAlgorithm == PdfResourceStrings.ResolveString(1898327895) ||
					signatureAlgorithm == PdfResourceStrings.ResolveString(1898327911))
					return PdfRSASignaturePadding.Pkcs1;

				if (signatureAlgorithm == PdfResourceStrings.ResolveString(1898329467))
					return PdfRSASignaturePadding.Pss;

				return null;
			}
		}

		/// <summary>
		/// Gets the signature value.
		/// </summary>
		public byte[] Value
		{
			// For a timestamp, the raw bytes are decoded as a byte array. Otherwise the signer's
			// signature value is cloned, so callers cannot change the parsed data.
			get => this.IsTimestamp()
				? (byte[]) HashAlgorithmRegistry.CertificateInterop.Decode(this.rawData, typeof(byte[]))
				: (byte[]) this.GetParsedData().GetResources().Single().GetSignatureValue().Clone();
		}

		/// <summary>
		/// Gets the timestamp token signed using a Time Stamp Protocol (TSP).
		/// </summary>
		public PdfSignatureContent TimestampToken
		{
			// Computed once. Timestamp content caches null, since it is itself a token. Other
			// content looks up the signer attribute and caches either a ByteSignatureContent built
			// from it or null.
			get
			{
				if (!this.timestampToken.IsInitialized())
				{
					if (this.IsTimestamp())
					{
						this.timestampToken = (CachedValue<ByteSignatureContent>) (ByteSignatureContent) null;
					}
					else
					{
						var rawTimeStampToken = this.GetParsedData().GetResources().Single().GetAttribute(PdfResourceStrings.ResolveString(1898328872), false);
						this.timestampToken = (CachedValue<ByteSignatureContent>) (rawTimeStampToken != null ? new ByteSignatureContent(rawTimeStampToken) : null);
					}
				}

				return (ByteSignatureContent) this.timestampToken;
			}
		}

		/// <summary>
		/// Returns the same header bytes that GetFormat checks for length when deciding on
		/// PKCS7_SHA1.
		/// </summary>
		internal byte[] GetSignedAttributes() => this.GetParsedData().GetHeader().GetRawBytes();

		/// <summary>
		/// Returns the stored array itself rather than a copy, unlike GetRawData.
		/// </summary>
		internal byte[] GetContentBytes() => this.rawData;

		internal string GetContentHexString() => BinaryText.ToHex(this.rawData);

		#endregion

		#region Public Methods and Properties

		/// <summary>
		/// Gets the DER-encoded byte array of the raw content.
		/// </summary>
		public byte[] GetRawData()
		{
			// For a timestamp, extracts the octet string from Value; otherwise takes the parsed
			// data. If either step throws, it falls back to the raw bytes. The result is always
			// cloned before it is returned.
			byte[] rawContent;

			if (this.IsTimestamp())
			{
				try
				{
					rawContent = HashAlgorithmRegistry.CertificateInterop.ExtractOctetString(this.Value, true);
				}
				catch
				{
					rawContent = this.rawData;
				}
			}
			else
			{
				try
				{
					rawContent = this.GetParsedData().GetData();
				}
				catch
				{
					rawContent = this.rawData;
				}
			}

			return (byte[]) rawContent.Clone();
		}

		/// <summary>
		/// Gets the string representation of <see cref="PdfSignatureContent"/>.
		/// </summary>
		/// <returns>
		/// The string representation of <see cref="PdfSignatureContent"/>. The string represents <see cref="Format"/>.
		/// </returns>
		public override string ToString() => this.TryGetFormat().ToString();

		#endregion
	}

	/// <summary>
	/// Represents a PDF signature lock dictionary.
	/// </summary>
	public sealed partial class PdfSignatureLock : PdfObject
	{
		#region Constructors

		/// <summary>
		/// Registers the dictionary factory for lock dictionaries, just as PdfSignature does.
		/// </summary>
		static PdfSignatureLock()
		{
			PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfSignatureLock>(source => new PdfSignatureLock(source)));
		}

		/// <summary>
		/// Links the dictionary back to this wrapper through State.
		/// </summary>
		private PdfSignatureLock(PdfDictionary source)
		{
			this.dictionary = source;
			this.dictionary.State = this;
		}

		/// <summary>
		/// Builds a three-entry lock: the DocMDP action, transform parameters built from perms, and
		/// MD5 as the digest method. The dictionary is created with capacity for exactly those
		/// three.
		/// </summary>
		internal static PdfSignatureLock CreateDocumentLock(PdfInteger perms)
		{
			var instance = new PdfSignatureLock(PdfDictionary.Create(3));
			instance.SetDigestAction(TransformMethod.DocMDP);
			instance.dictionary.Add(TransformParameters.GetPdfName(), PdfSignatureLockedFieldCollection.CreateFieldDictionary(perms));
			instance.SetHashAlgorithm(PdfHashAlgorithm.MD5);

			return instance;
		}

		/// <summary>
		/// Builds a four-entry FieldMDP lock. Its transform parameters are an indirect object made
		/// from the collection's CloneDictionary result, and its fields entry points at the
		/// document catalog's indirect object.
		/// </summary>
		internal static PdfSignatureLock CreateFieldLock(PdfSignatureLockedFieldCollection coll, PdfDocument doc)
		{
			var instance = new PdfSignatureLock(PdfDictionary.Create(4));
			instance.SetDigestAction(TransformMethod.FieldMDP);
			instance.dictionary.Add(TransformParameters.GetPdfName(), coll.CloneDictionary().GetIndirect());
			instance.SetFields(doc.GetCatalog().GetIndirect());
			instance.SetHashAlgorithm(PdfHashAlgorithm.MD5);

			return instance;
		}

		#endregion

		#region Base Overrides

		internal override PdfBasicCollection Source => this.dictionary;

		internal override PdfDictionary GetDictionary() => this.dictionary;

		#endregion

		#region Implementation

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfPropertyInfo Action = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898144040),
			PdfObjectType.Name, 477, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfPropertyInfo TransformParameters = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898144086),
			PdfObjectType.Dictionary, 477, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfPropertyInfo Fields = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898331505),
			PdfObjectType.Various, 478, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfPropertyInfo DigestMethod = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898305793),
			PdfObjectType.Name, 478, PdfVersion.PDF_1_0, PdfEntryRequirement.Required, null);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly PdfPropertyInfo DigestLocationsCore = new PdfPropertyInfo(PdfResourceStrings.ResolveString(1898305836),
			PdfObjectType.String, -731, PdfVersion.PDF_1_0, PdfEntryRequirement.Optional, null);

		private readonly PdfDictionary dictionary;

		#endregion

		#region Implementation

		/// <summary>
		/// Stores the transform method as a PDF name in the Action entry. AuthorPermission and
		/// LockedFields later branch on this value.
		/// </summary>
		private void SetDigestAction(TransformMethod actionId) => this.dictionary.SetEntry(Action, EnumHelper.ToPdfName(actionId));

		private PdfBasicObject GetFields() => this.dictionary.GetEntry(Fields);

		private void SetFields(PdfBasicObject value) => this.dictionary.SetEntry(Fields, value);

		/// <summary>
		/// A null algorithm passes null to SetEntry instead of a name.
		/// </summary>
		private void SetHashAlgorithm(PdfHashAlgorithm? value) =>
			this.dictionary.SetEntry(DigestMethod, value.HasValue ? EnumHelper.ToPdfName(value.Value) : null);

		#endregion

		#region Public Properties and Methods

		/// <summary>
		/// Gets the author permission.
		/// </summary>
		/// <returns>Returns null when this lock does not restrict the document permissions.</returns>
		public PdfUserAccessPermissions? AuthorPermission
		{
			// Only DocMDP locks carry author permissions. Every other action returns null before
			// the parameters are read.
			get
			{
				if (this.GetAction() != TransformMethod.DocMDP)
					return null;

				return this.GetLockedFields().Permission;
			}
		}

		/// <summary>
		/// Gets a collection of fields that should not change since the signing.
		/// </summary>
		public PdfSignatureLockedFieldCollection LockedFields => this.GetAction() != TransformMethod.FieldMDP ? null : this.GetLockedFields();

		#endregion
	}

	/// <summary>
	/// Represents a signature policy identifier.
	/// </summary>
	public sealed class PdfSignaturePolicyIdentifier
	{
		/// <summary>
		/// Policy data built by the constructors and exposed through Oid.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal readonly EmbeddedResource3 PolicyData;
		/// <summary>
		/// A shared one-element array that the public constructors pass as the policy hash, paired
		/// with SHA1.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly byte[] defaultPolicyHash = new byte[1] { 0x00 };

		/// <summary>
		/// Wraps existing policy data without validating it.
		/// </summary>
		internal PdfSignaturePolicyIdentifier(EmbeddedResource3 policyData) => this.PolicyData = policyData;

		/// <summary>
		/// Constructs an instance of <see cref="PdfSignaturePolicyIdentifier"/> class identified by <paramref name="oid"/>.<br />
		/// The policy hash is default value descibed in signature policy specification.<br />
		/// </summary>
		/// <param name="oid">The object identifier of the signature policy.</param>
		public PdfSignaturePolicyIdentifier(string oid)
			: this(oid, PdfHashAlgorithm.SHA1, defaultPolicyHash) { }

		/// <summary>
		/// Constructs an instance of <see cref="PdfSignaturePolicyIdentifier"/> class identified by <paramref name="oid"/> and <paramref name="uri"/>.<br />
		/// The policy hash is default value descibed in signature policy specification.<br />
		/// </summary>
		/// <param name="oid">The object identifier of the signature policy.</param>
		/// <param name="uri">The URI of the signature policy.</param>
		public PdfSignaturePolicyIdentifier(string oid, string uri)
			: this(oid, PdfHashAlgorithm.SHA1, defaultPolicyHash, uri) { }

		/// <summary>
		/// Same as the full constructor, with no URI.
		/// </summary>
		internal PdfSignaturePolicyIdentifier(string oid, PdfHashAlgorithm hashAlgorithm, byte[] policyHash)
			: this(oid, hashAlgorithm, policyHash, null) { }

		/// <summary>
		/// Validates before building. A null oid or null policyHash throws, and so does the default
		/// enum value for hashAlgorithm. The algorithm's name is looked up in ContentTypes, and a
		/// non-null uri becomes a one-element array of text descriptors; otherwise that argument is
		/// null.
		/// </summary>
		internal PdfSignaturePolicyIdentifier(string oid, PdfHashAlgorithm hashAlgorithm, byte[] policyHash, string uri)
		{
			PdfArgumentChecks.ThrowIfNull(oid, PdfResourceStrings.ResolveString(1898145391));

			if (hashAlgorithm == default)
				throw new ArgumentException(PdfResourceStrings.ResolveString(1898326388));

			PdfArgumentChecks.ThrowIfNull(policyHash, PdfResourceStrings.ResolveString(1898145377));

			this.PolicyData = new EmbeddedResource3(oid, BinaryText.ContentTypes.Lookup(hashAlgorithm.ToString()), policyHash, uri != null ? new[] { ContentDescriptor.CreateText(uri) } : null);
		}

		/// <summary>
		/// Gets the object identifier of the signature policy.
		/// </summary>
		public string Oid => this.PolicyData.GetKey();
	}
}
