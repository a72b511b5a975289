/*
 * Exposes a PDF document's security store dictionary as three lazily created collections of
 * certificates, CRLs and OCSP responses. Each collection is backed by an array of streams in that
 * dictionary. Each collection decodes stream bytes into an object only when an item is first read,
 * and caches it in a list that must stay aligned, index for index, with the array.
 * AddValidationInfo merges results from a lazily created chain validator into the collections and
 * skips items already present. When a collection empties and no array key remains, or when Clear
 * runs, the dictionary is detached from its storage.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Forms;
using GemBox.Pdf.Objects;

namespace GemBox.Pdf.Security
{
    /// <summary>
    /// Represents a certificate and validation info store, stored within <see cref="PdfDocument"/> object.
    /// </summary>
    public sealed class PdfDocumentSecurityStore : PdfObject
    {
        /// <summary>
        /// These decoder and encoder pairs are handed to each SecurityItemCollection. ReadItem
        /// calls the decoder on a stream's bytes, and CreateItemStream calls the encoder to get the
        /// bytes it writes.
        /// </summary>
        private static PdfCertificate CreateCertificate(byte[] cert) => new PdfCertificate(cert);

        /// <summary>
        /// Certificates are re-encoded from their handle, while CRLs and OCSP responses below use
        /// GetRawBytes.
        /// </summary>
        private static byte[] ToCertificateBytes(PdfCertificate cert) => cert.GetHandle().GetEncoded();

        private static PdfCertificateRevocationList CreateCrl(byte[] crl) => new PdfCertificateRevocationList(crl);

        private static byte[] ToCrlBytes(PdfCertificateRevocationList crl) => crl.GetRawBytes();

        private static PdfOnlineCertificateStatusProtocolResponse CreateOcsp(byte[] ocsp) => new PdfOnlineCertificateStatusProtocolResponse(ocsp);

        private static byte[] ToOcspBytes(PdfOnlineCertificateStatusProtocolResponse ocsp) => ocsp.GetRawBytes();

        /// <summary>
        /// The storage's dictionary may be null, which is why HasNoSecurityKeys and Clear check
        /// GetDictionary before using it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly CollectionStorage storage;

        /// <summary>
        /// The same three descriptors drive both the lazy collections and the key checks in
        /// HasNoSecurityKeys.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor CertificatesKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898115635), PdfObjectType2.Array, 0, PdfVersion.PDF_2_0, PdfRequirement.Optional, null);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor OcspResponsesKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898115623), PdfObjectType2.Array, 0, PdfVersion.PDF_2_0, PdfRequirement.Optional, null);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly PdfEntryDescriptor CrlsKey = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898115675), PdfObjectType2.Array, 0, PdfVersion.PDF_2_0, PdfRequirement.Optional, null);

        /// <summary>
        /// Each collection is created on first access of its public property and then reused, so
        /// its decode cache survives across calls.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SecurityItemCollection<PdfCertificate> certificates;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SecurityItemCollection<PdfCertificateRevocationList> certificateRevocationLists;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SecurityItemCollection<PdfOnlineCertificateStatusProtocolResponse> onlineCertificateStatusProtocolResponses;

        /// <summary>
        /// The validator is created on first need and shared by GetValidationInfo, both
        /// AddValidationInfo overloads and the ValidationInfoCollection.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CertificateChainValidator certValidator;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ValidationInfoCollection timestampVerifier;

        /// <summary>
        /// The dictionary taken from storage is passed to AssignOwner at construction, so later
        /// calls read it again through storage rather than keeping a copy.
        /// </summary>
        internal PdfDocumentSecurityStore(CollectionStorage storage)
        {
            this.storage = storage;

            this.AssignOwner(storage.GetDictionary());
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal override CollectionStorage Container => storage;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal override PdfBasicCollection Source => storage.GetDictionary();

        internal override PdfDictionary GetDictionary() => storage.GetDictionary();

        /// <summary>
        /// With ??=, the first call fixes the instance and every later caller gets the same
        /// validator.
        /// </summary>
        internal CertificateChainValidator GetOrCreateValidationInfoStore() =>
            certValidator ??= new CertificateChainValidator();

        internal ValidationInfoCollection GetOrCreateValidationInfoCollection() =>
            timestampVerifier ??= new ValidationInfoCollection(GetOrCreateValidationInfoStore());

        /// <summary>
        /// Returns true when there is no dictionary, or when none of the three array keys is
        /// present. OnEmptied uses it to decide whether the whole dictionary can be dropped. For
        /// example, emptying Certificates while a CRL array still exists keeps the dictionary.
        /// </summary>
        internal bool HasNoSecurityKeys()
        {
            var dss = GetDictionary();
            if (dss == null)
                return true;

            return !dss.ContainsKey(CertificatesKey.GetPdfName()) && !dss.ContainsKey(CrlsKey.GetPdfName()) && !dss.ContainsKey(OcspResponsesKey.GetPdfName());
        }

        /// <summary>
        /// Gets the list of certificates. This is the entry point for the signing certificates that are referenced by the signatures in the document.
        /// </summary>
        public PdfCollection<PdfCertificate> Certificates => certificates ??= new SecurityItemCollection<PdfCertificate>(this, ObjectBackedArrayProperty.Create(this, CertificatesKey), CreateCertificate, ToCertificateBytes);

        /// <summary>
        /// Gets the list of certificate revocation lists.
        /// This is the entry point for the CRLs that are associated with the certificates and the signatures in the document.
        /// </summary>
        public PdfCollection<PdfCertificateRevocationList> CertificateRevocationLists => certificateRevocationLists ??= new SecurityItemCollection<PdfCertificateRevocationList>(this, ObjectBackedArrayProperty.Create(this, CrlsKey), CreateCrl, ToCrlBytes);

        /// <summary>
        /// Gets the list of OCSP responses. This is the entry point for the OCSPs that are associated with the certificates and the signatures in the document.
        /// </summary>
        public PdfCollection<PdfOnlineCertificateStatusProtocolResponse> OnlineCertificateStatusProtocolResponses => onlineCertificateStatusProtocolResponses ??= new SecurityItemCollection<PdfOnlineCertificateStatusProtocolResponse>(this, ObjectBackedArrayProperty.Create(this, OcspResponsesKey), CreateOcsp, ToOcspBytes);

        /// <summary>
        /// Gets the validation info for the given certificate.
        /// </summary>
        /// <param name="certificate">The certificate.</param>
        /// <returns>The validation info for the certificate.</returns>
        public PdfSignatureValidationInfo GetValidationInfo(PdfCertificate certificate)
        {
            // Only delegates to the shared validator; nothing is written to the store, which is
            // AddValidationInfo's job.
            Guard.ThrowIfNull(certificate, nameof(certificate));

            return GetOrCreateValidationInfoStore().Validate(certificate);
        }

        /// <summary>
        /// Adds the validation info that is generated for the given signature and its timestamp, if one exists.
        /// </summary>
        /// <param name="signature">The signature.</param>
        public void AddValidationInfo(PdfSignature signature)
        {
            Guard.ThrowIfNull(signature, nameof(signature));

            // The signer certificate is always validated and merged. The timestamp signer is
            // merged only when a token exists and has a certificate, so a signature without a
            // timestamp adds one set of results.
            AddValidationInfo(GetOrCreateValidationInfoStore().Validate(signature.Content.SignerCertificate));

            var timestampCertificate = signature.Content.TimestampToken?.SignerCertificate;
            if (timestampCertificate != null)
                AddValidationInfo(GetOrCreateValidationInfoStore().Validate(timestampCertificate));
        }

        /// <summary>
        /// Adds the validation info in the given object to the DSS and its VRIs.
        /// </summary>
        /// <param name="signatureValidationInfo">The signature validation info.</param>
        public void AddValidationInfo(PdfSignatureValidationInfo signatureValidationInfo)
        {
            Guard.ThrowIfNull(signatureValidationInfo, nameof(signatureValidationInfo));

            // The Count checks skip the lazy properties when a category has nothing to add, so no
            // collection is created for it.
            if (signatureValidationInfo.Certificates.Count > 0)
            {
                var certs = Certificates;
                // Certificates are deduplicated with Contains, which uses the default equality of
                // the item type. Duplicates inside the incoming list are skipped too, because each
                // one is added before the next is checked.
                foreach (var cert in signatureValidationInfo.Certificates)
                    if (!certs.Contains(cert))
                        certs.Add(cert);
            }

            if (signatureValidationInfo.CertificateRevocationLists.Count > 0)
            {
                var crls = CertificateRevocationLists;
                // CRLs are compared by raw bytes, so two separate objects with identical bytes
                // count as one. Each check scans the whole collection, so merging n items into m
                // existing ones costs about n×m byte comparisons.
                foreach (var crl in signatureValidationInfo.CertificateRevocationLists)
                    if (!crls.Any(x => ByteArrayHelpers.ArrayEquals(x.GetRawBytes(), crl.GetRawBytes())))
                        crls.Add(crl);
            }

            if (signatureValidationInfo.OnlineCertificateStatusProtocolResponses.Count > 0)
            {
                var ocsps = OnlineCertificateStatusProtocolResponses;
                // OCSP responses use the same byte-wise comparison as CRLs.
                foreach (var ocsp in signatureValidationInfo.OnlineCertificateStatusProtocolResponses)
                    if (!ocsps.Any(x => ByteArrayHelpers.ArrayEquals(x.GetRawBytes(), ocsp.GetRawBytes())))
                        ocsps.Add(ocsp);
            }
        }

        /// <summary>
        /// Removes all certificates, certificate revocation lists and OCSP responses from the store.
        /// </summary>
        public void Clear()
        {
            // Only collections that were already created need clearing; the null-conditional calls
            // skip the others.
            certificates?.Clear();
            certificateRevocationLists?.Clear();
            onlineCertificateStatusProtocolResponses?.Clear();
            // The null check avoids setting the dictionary again when it is already gone, for
            // example after a collection's OnEmptied removed it.
            if (GetDictionary() != null)
                storage.SetDictionary(null);
        }

        /// <summary>
        /// Returns a string that represents the current <see cref="PdfDocumentSecurityStore"/> object.
        /// </summary>
        public override string ToString() => String.Format(null, ResourceStrings.ResolveString(1898145516), Certificates.Count, CertificateRevocationLists.Count, OnlineCertificateStatusProtocolResponses.Count);

        /// <summary>
        /// Wraps one array entry of the store dictionary whose elements are streams. decodedItems
        /// is a cache parallel to that array, where null means not yet decoded, and every override
        /// that changes the array updates the cache at the same index.
        /// </summary>
        private sealed class SecurityItemCollection<T> : PdfOptionalCollection<T>
            where T : class
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly PdfDocumentSecurityStore store;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly Func<byte[], T> decoder;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly Func<T, byte[]> encoder;

            /// <summary>
            /// Its count must equal the array's count, since GetItem and the mutators use one index
            /// for both.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly List<T> decodedItems;

            internal SecurityItemCollection(PdfDocumentSecurityStore store, AnnotationHost host, Func<byte[], T> decoder, Func<T, byte[]> encoder)
                : base(host, ElementInfo)
            {
                this.store = store;
                this.decoder = decoder;
                this.encoder = encoder;

                // Pre-filling with null slots makes the cache match an array already in the file.
                // For example, an array of 3 streams gives [null, null, null], and each slot fills
                // on its first GetItem.
                var array = GetArray();
                if (array != null)
                {
                    decodedItems = new List<T>(array.Count);
                    for (int i = 0, count = array.Count; i < count; i++)
                        decodedItems.Add(null);
                }
                else
                    decodedItems = new List<T>();
            }

            /// <summary>
            /// Every element must be a stream, which ReadItem casts to before opening it.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private static readonly ArrayElementInfo ElementInfo = new ArrayElementInfo(PdfObjectType2.Stream, 0, PdfRequirement.Required, null);

            private protected override T ReadItem(PdfBasicObject obj)
            {
                // Opening in decoded state means any compression filter is undone before the bytes
                // reach the decoder.
                using var objStream = (obj as PdfStream).Open(PdfStreamDataMode.Read, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default);

                return decoder(StreamExtensions3.ReadAllBytes(objStream));
            }

            private protected override PdfBasicObject CreateItemStream(T item)
            {
                var bytes = encoder(item);

                var stream = PdfStream.Create();

                // Only payloads over 256 bytes are Flate-compressed. A 1200-byte certificate gets
                // the filter, while a 200-byte item is stored as written.
                if (bytes.Length > 256)
                    stream.Filters.AddFilter(PdfFilterType.FlateDecode);

                // The data is written in decoded state, so it passes through the filter added
                // above.
                using (var objStream = stream.Open(PdfStreamDataMode.Write, PdfStreamDataState.Decoded, PdfStreamDataOptions.Default))
                    objStream.Write(bytes, 0, bytes.Length);

                stream.SetDecodedLength(null);

                return stream;
            }

            /// <summary>
            /// Decodes through base.GetItem only for a null slot and stores the result, so later
            /// reads of that index reuse the same object.
            /// </summary>
            private protected override T GetItem(int index)
            {
                var decodedItem = decodedItems[index];
                if (decodedItem == null)
                    decodedItems[index] = decodedItem = base.GetItem(index);

                return decodedItem;
            }

            private protected override void SetItem2(int index, T item)
            {
                // The base call runs first, so if it throws the cache is left untouched and stays
                // aligned with the array.
                base.SetItem2(index, item);
                decodedItems[index] = item;
            }

            private protected override void InsertItem2(int index, T item)
            {
                base.InsertItem2(index, item);
                decodedItems.Insert(index, item);
            }

            /// <summary>
            /// Removing by index shifts the array and the cache together, keeping later indexes
            /// matched.
            /// </summary>
            private protected override void RemoveItem(int index)
            {
                base.RemoveItem(index);
                decodedItems.RemoveAt(index);
            }

            /// <summary>
            /// The item is found by its index in the cache, and removal then goes through
            /// RemoveItem(int), which updates both lists.
            /// </summary>
            private protected override bool RemoveItem(T item)
            {
                var decodedIndex = IndexOfItem2(item);
                if (decodedIndex >= 0)
                {
                    RemoveItem(decodedIndex);
                    return true;
                }
                return false;
            }

            private protected override void ClearItems()
            {
                base.ClearItems();
                decodedItems.Clear();
            }

            /// <summary>
            /// Searches only the cache, so items that have never been read (null slots) never
            /// match. AddValidationInfo relies on Contains for certificates, which decodes every
            /// item first. For CRLs and OCSP responses it compares raw bytes through Any, which
            /// enumerates and therefore decodes every item.
            /// </summary>
            private protected override int IndexOfItem2(T item) => decodedItems.IndexOf(item);

            /// <summary>
            /// Calls GetItem for each index, so every undecoded slot is decoded before being
            /// compared with the default equality of T.
            /// </summary>
            private protected override bool ContainsItem(T item)
            {
                for (int i = 0; i < decodedItems.Count; i++)
                    if (EqualityComparer<T>.Default.Equals(GetItem(i), item))
                        return true;
                return false;
            }

            /// <summary>
            /// Null items are rejected whatever allowNull is, which keeps null in decodedItems
            /// meaning only "not yet decoded".
            /// </summary>
            private protected override void OnValidating2(int index, T item, bool allowNull) => Guard.ThrowIfNull(item, nameof(item));

            private protected override void OnEmptied()
            {
                base.OnEmptied();

                // After one collection empties, the dictionary is dropped only if the other two
                // arrays are absent as well.
                if (store.HasNoSecurityKeys())
                    store.Container.SetDictionary(null);
            }
        }
    }
}
