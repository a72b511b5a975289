/*
 * Presents a PDF dictionary of certificates, certificate revocation lists and OCSP responses as
 * three collections, each created on first access over its own array entry whose items are
 * streams. The dictionary is reached only through the provider, so every collection reads and
 * writes whatever dictionary the provider currently holds, and clearing can drop it by setting the
 * provider's dictionary to null. AddValidationInfo asks a lazily created validation-info provider
 * for data about the signer and timestamp certificates and appends only items not already stored.
 * Each collection decodes stream bytes into objects on first read and caches them in a list kept
 * index-aligned with the PDF array.
 */
namespace GemBox.Pdf.Security;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GemBox.IO;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Forms;
using GemBox.Pdf.Objects;

internal sealed class PdfDocumentSecurityStore : PdfObject
{
	#region Fields

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfDictionaryEntryInfo VRIEntryInfo = new PdfDictionaryEntryInfo("VRI", PdfValueTypes.Dictionary, 0u, PdfVersion.PDF_2_0);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfDictionaryEntryInfo CertsEntryInfo = new PdfDictionaryEntryInfo("Certs", PdfValueTypes.Array, 0u, PdfVersion.PDF_2_0);
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfDictionaryEntryInfo OCSPsEntryInfo = new PdfDictionaryEntryInfo("OCSPs", PdfValueTypes.Array, 0u, PdfVersion.PDF_2_0);
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfDictionaryEntryInfo CRLsEntryInfo = new PdfDictionaryEntryInfo("CRLs", PdfValueTypes.Array, 0u, PdfVersion.PDF_2_0);

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IPdfDictionaryProvider dictionaryProvider;

	/// <summary>
	/// Null until Certificates is first read; Clear relies on that and skips collections that were
	/// never created.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Collection<PdfCertificate> certificates = null;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Collection<PdfCertificateRevocationList> certificateRevocationLists = null;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Collection<PdfOnlineCertificateStatusProtocolResponse> onlineCertificateStatusProtocolResponses = null;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfSignatureValidationInfoProvider validationInfoProvider = null;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfSignatureValidator validator = null;

	#endregion

	#region Properties

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal override IPdfDictionaryProvider DictionaryProvider => this.dictionaryProvider;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal override PdfBasicCollection Source => this.dictionaryProvider.Dictionary;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal override PdfDictionary Dictionary => this.dictionaryProvider.Dictionary;

	/// <summary>
	/// Created on first use; Validator is built over this same instance rather than a new one.
	/// </summary>
	internal PdfSignatureValidationInfoProvider ValidationInfoProvider => this.validationInfoProvider ?? (this.validationInfoProvider = new PdfSignatureValidationInfoProvider());
	internal PdfSignatureValidator Validator => this.validator ?? (this.validator = new PdfSignatureValidator(this.ValidationInfoProvider));

	#endregion

	#region Construction

	internal PdfDocumentSecurityStore(IPdfDictionaryProvider dictionaryProvider)
	{
		this.dictionaryProvider = dictionaryProvider;
		this.AttachProviderDictionary(this.dictionaryProvider.Dictionary);
	}

	#endregion


	#region Properties

	/// <summary>
	/// True when there is no dictionary or none of Certs, CRLs and OCSPs is present; other keys
	/// such as VRI are not checked, so a dictionary holding only VRI counts as empty.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal bool IsEmpty {
		get {
			var d = this.Dictionary;
			if (d == null)
				return true;

			return !d.ContainsKey(CertsEntryInfo.Key) && !d.ContainsKey(CRLsEntryInfo.Key) && !d.ContainsKey(OCSPsEntryInfo.Key);
		}
	}

	#endregion

	#region Public properties

	/// <summary>
	/// Items are read by wrapping the decoded stream bytes in a PdfCertificate and written back
	/// from cert.Data.RawData.
	/// </summary>
	public PdfCollection<PdfCertificate> Certificates
	{
		get
		{
			if (this.certificates == null)
				this.certificates = new Collection<PdfCertificate>(this,
					PdfArrayProvider.Create(this, CertsEntryInfo),
					(rawData) => new PdfCertificate(rawData),
					(cert) => cert.Data.RawData
				);

			return this.certificates;
		}
	}

	/// <summary>
	/// Same scheme as Certificates over the CRLs entry, writing RawDataUnsafe back as the stream
	/// content.
	/// </summary>
	public PdfCollection<PdfCertificateRevocationList> CertificateRevocationLists
	{
		get
		{
			if (this.certificateRevocationLists == null)
				this.certificateRevocationLists = new Collection<PdfCertificateRevocationList>(this,
					PdfArrayProvider.Create(this, CRLsEntryInfo),
					(rawData) => new PdfCertificateRevocationList(rawData),
					(crl) => crl.RawDataUnsafe
				);

			return certificateRevocationLists;
		}
	}

	public PdfCollection<PdfOnlineCertificateStatusProtocolResponse> OnlineCertificateStatusProtocolResponses
	{
		get
		{
			if (this.onlineCertificateStatusProtocolResponses == null)
				this.onlineCertificateStatusProtocolResponses = new Collection<PdfOnlineCertificateStatusProtocolResponse>(this,
					PdfArrayProvider.Create(this, OCSPsEntryInfo),
					(rawData) => new PdfOnlineCertificateStatusProtocolResponse(rawData),
					(ocspResponse) => ocspResponse.RawDataUnsafe
				);

			return this.onlineCertificateStatusProtocolResponses;
		}
	}

	#endregion


	#region Methods

	public PdfSignatureValidationInfo GetValidationInfo(PdfCertificate certificate)
	{
		if (certificate == null)
			throw new ArgumentNullException(nameof(certificate));

		return this.ValidationInfoProvider.GetValidationInfo(certificate);
	}

	/// <summary>
	/// Adds data for the signer certificate, then for the timestamp authority certificate only when
	/// the signature has a timestamp token with a signer certificate.
	/// </summary>
	public void AddValidationInfo(PdfSignature signature)
	{
		if (signature == null)
			throw new ArgumentNullException(nameof(signature));

		this.AddValidationInfo(this.ValidationInfoProvider.GetValidationInfo(signature.Content.SignerCertificate));

		var timestampToken = signature.Content.TimestampToken;
		var tsaCertificate = timestampToken?.SignerCertificate;

		if (tsaCertificate != null)
			this.AddValidationInfo(this.ValidationInfoProvider.GetValidationInfo(tsaCertificate));
	}

	public void AddValidationInfo(PdfSignatureValidationInfo signatureValidationInfo)
	{
		if (signatureValidationInfo == null)
			throw new ArgumentNullException(nameof(signatureValidationInfo));

		// The count check keeps the Certificates collection from being created when there is
		// nothing to add.
		if (signatureValidationInfo.Certificates.Count > 0)
		{
			var certCollection = this.Certificates;

			foreach (var cert in signatureValidationInfo.Certificates)
			{
				// Contains goes through ContainsItem, which decodes every stored certificate and
				// compares with the type's default equality.
				if (!certCollection.Contains(cert))
					certCollection.Add(cert);
			}
		}

		if (signatureValidationInfo.CertificateRevocationLists.Count > 0)
		{
			var crlCollection = this.CertificateRevocationLists;

			foreach (var crl in signatureValidationInfo.CertificateRevocationLists)
			{
				// CRLs and OCSP responses are matched by their raw bytes, so two distinct
				// instances with identical encoding are stored once.
				if (!crlCollection.Any(x => Block.Equals(x.RawDataUnsafe, crl.RawDataUnsafe)))
					crlCollection.Add(crl);
			}
		}

		if (signatureValidationInfo.OnlineCertificateStatusProtocolResponses.Count > 0)
		{
			var ocspCollection = this.OnlineCertificateStatusProtocolResponses;

			foreach (var ocspResponse in signatureValidationInfo.OnlineCertificateStatusProtocolResponses)
			{
				if (!ocspCollection.Any(x => Block.Equals(x.RawDataUnsafe, ocspResponse.RawDataUnsafe)))
					ocspCollection.Add(ocspResponse);
			}
		}
	}

	/// <summary>
	/// Only collections already created are cleared; then the whole dictionary is dropped,
	/// including any VRI or other entries.
	/// </summary>
	public void Clear()
	{
		this.certificates?.Clear();
		this.certificateRevocationLists?.Clear();
		this.onlineCertificateStatusProtocolResponses?.Clear();

		if (this.Dictionary != null)
			this.dictionaryProvider.Dictionary = null;
	}

	/// <summary>
	/// Reading the three properties creates any collection not yet created.
	/// </summary>
	public override string ToString()
	{
		return string.Format(null, "Certificates: {0}, CRLs: {1}, OCSP responses: {2}",
			this.Certificates.Count,
			this.CertificateRevocationLists.Count,
			this.OnlineCertificateStatusProtocolResponses.Count);
	}

	#endregion


	#region Nested types

	/// <summary>
	/// Keeps a list parallel to the underlying PDF array: a null slot means the item has not been
	/// decoded yet, which is why null items are rejected in VerifyItem.
	/// </summary>
	private sealed class Collection<T> : PdfOptionalCollection<T> where T : class
	{
		#region Static fields

		/// <summary>
		/// Data longer than this many bytes is Flate-compressed: a 1200-byte certificate gets the
		/// filter, while one of 256 bytes or fewer is stored uncompressed.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private const int MinCompressionSize = 256;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly PdfArrayItemInfo ItemInfo = new PdfArrayItemInfo(PdfValueTypes.Stream, 0u, PdfValueOptions.Required);

		#endregion

		#region Fields

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly PdfDocumentSecurityStore securityStore;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Func<byte[], T> creator;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Func<T, byte[]> rawDataGetter;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly List<T> items;

		#endregion

		#region Construction

		internal Collection(PdfDocumentSecurityStore securityStore, IPdfArrayProvider arrayProvider, Func<byte[], T> creator, Func<T, byte[]> rawDataGetter)
		: base(arrayProvider, ItemInfo)
		{
			this.securityStore = securityStore;
			this.creator = creator;
			this.rawDataGetter = rawDataGetter;

			// Items is null when the entry is absent; otherwise one null placeholder per array
			// element keeps indices aligned so GetItem can decode lazily.
			var array = this.Items;

			if (array != null)
			{
				this.items = new List<T>(array.Count);

				for (int i = 0; i < array.Count; i++)
					this.items.Add(null);
			}
			else
			{
				this.items = new List<T>();
			}
		}

		#endregion


		#region Methods

		private protected override T ConvertItem(PdfBasicObject value)
		{
			// Opened in decoded state, so filters such as FlateDecode are undone before the bytes
			// reach the creator.
			var stream = (value as PdfStream).Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded);
			using (stream)
				return this.creator(stream.ToArray());
		}

		private protected override PdfBasicObject ConvertBackItem(T item)
		{
			var rawData = this.rawDataGetter(item);
			var stream = PdfStream.Create();

			if (rawData.Length > MinCompressionSize)
				stream.Filters.AddFilter(PdfFilterType.FlateDecode);

			using (var dataStream = stream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Decoded))
				dataStream.Write(rawData, 0, rawData.Length);

			stream.DecodedLength = null;

			return stream;
		}

		/// <summary>
		/// The first read of a slot decodes it through the base class, which calls ConvertItem, and
		/// caches the result; later reads return the same instance.
		/// </summary>
		private protected override T GetItem(int index)
		{
			var item = this.items[index];

			if (item == null)
				this.items[index] = item = base.GetItem(index);

			return item;
		}

		/// <summary>
		/// The base array is updated first, so if it throws, the cache is left unchanged and stays
		/// aligned with the array.
		/// </summary>
		private protected override void SetItem(int index, T item)
		{
			base.SetItem(index, item);
			this.items[index] = item;
		}

		/// <summary>
		/// Inserting at the same index in the base array and then in the cache keeps both the same
		/// length.
		/// </summary>
		private protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
			this.items.Insert(index, item);
		}

		private protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			this.items.RemoveAt(index);
		}

		/// <summary>
		/// Looks the item up in the cached list and removes it through RemoveItem, so the array and
		/// the cache shrink together.
		/// </summary>
		private protected override bool RemoveElementItem(T item)
		{
			var index = this.IndexOfItem(item);

			if (index >= 0)
			{
				this.RemoveItem(index);
				return true;
			}

			return false;
		}

		private protected override void ClearItems()
		{
			base.ClearItems();
			this.items.Clear();
		}

		private protected override int IndexOfItem(T item)
		{
			return this.items.IndexOf(item);
		}

		/// <summary>
		/// Iterates through GetItem rather than the raw list, so every not-yet-loaded slot is
		/// decoded before comparison.
		/// </summary>
		private protected override bool ContainsItem(T item)
		{
			for (int i = 0; i < this.items.Count; i++)
			{
				if (EqualityComparer<T>.Default.Equals(this.GetItem(i), item))
					return true;
			}

			return false;
		}

		private protected override void VerifyItem(int index, T item, bool replace)
		{
			if (item == null)
				throw new ArgumentNullException(nameof(item));
		}

		/// <summary>
		/// Once the last of the three array entries is gone, the provider's dictionary is set to
		/// null rather than left behind as an empty dictionary.
		/// </summary>
		private protected override void OnItemsCleared()
		{
			base.OnItemsCleared();

			if (this.securityStore.IsEmpty)
				this.securityStore.DictionaryProvider.Dictionary = null;
		}

		#endregion
	}

	#endregion
}
