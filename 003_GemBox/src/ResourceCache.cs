/*
 * Keeps three lazily built lists of certificates, binary payloads and encoded payloads. Each list
 * is stored as an optional array of streams under its own key in the owner's dictionary. Each is a
 * StreamBackedList that decodes stream bytes into objects on first access, encodes objects back
 * into streams on write, and keeps a parallel cache of decoded items. ImportSource and
 * ImportEntries take bundles resolved by a lazily created ReferenceResolver and add only items
 * that are not already present. Clearing empties the lists and drops the owner's dictionary once
 * none of the three keys remain.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

internal sealed class ResourceCache : EncodingBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IEditable owner;

    /// <summary>
    /// Each list stays null until its getter first runs, so ClearAll clears only lists that were
    /// built.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private StreamBackedList<CertificateRef> certificates;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private StreamBackedList<BinaryPayload> binaries;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private StreamBackedList<EncodedPayload> payloads;

    /// <summary>
    /// Created on first use by GetStore and shared with the verifier from GetWrapper.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ReferenceResolver store;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private TimestampVerifier wrapper;


    /// <summary>
    /// The owner's dictionary is attached at construction, but every later dictionary read goes
    /// back through the owner, so a replaced dictionary is seen.
    /// </summary>
    internal ResourceCache(IEditable owner)
    {
        this.owner = owner;

        PdfObjectExtensions.AttachDictionary(this, this.owner.GetDictionary());
    }


    /// <summary>
    /// Each key describes an optional array entry tied to PDF 2.0; these three keys are also what
    /// HasNoStoredItems checks.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor certificatesKey = new ValueDescriptor(StringTable.GetLabel(-535537925), ObjectType.Array, 0, PdfVersion.PDF_2_0, PdfRequirement.Optional, default(Nullable<PdfRequirement>));

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor payloadsKey = new ValueDescriptor(StringTable.GetLabel(-535537929), ObjectType.Array, 0, PdfVersion.PDF_2_0, PdfRequirement.Optional, default(Nullable<PdfRequirement>));

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ValueDescriptor binariesKey = new ValueDescriptor(StringTable.GetLabel(-535537949), ObjectType.Array, 0, PdfVersion.PDF_2_0, PdfRequirement.Optional, default(Nullable<PdfRequirement>));


    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal override IEditable Owner
    {
        get
        {
            return this.owner;
        }
    }


    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal override ObjectCollectionBase Source
    {
        get
        {
            return this.owner.GetDictionary();
        }
    }


    internal override PdfDictionary2 GetDictionary()
    {
        return this.owner.GetDictionary();
    }


    internal ReferenceResolver GetStore()
    {
        return this.store ?? (this.store = new ReferenceResolver());
    }


    internal TimestampVerifier GetWrapper()
    {
        // Creating the wrapper also creates the store, so both use one resolver.
        return this.wrapper ?? (this.wrapper = new TimestampVerifier(GetStore()));
    }


    /// <summary>
    /// A missing dictionary counts as empty; otherwise any one of the three keys being present
    /// means items are stored, even if that array is empty.
    /// </summary>
    internal bool HasNoStoredItems()
    {
        PdfDictionary2 dictionary = this.GetDictionary();

        if (dictionary == null)
        {
            return true;
        }

        if (dictionary.ContainsKey(ResourceCache.certificatesKey.GetKey()) || dictionary.ContainsKey(ResourceCache.binariesKey.GetKey()) || dictionary.ContainsKey(ResourceCache.payloadsKey.GetKey()))
        {
            return false;
        }
        return true;
    }


    /// <summary>
    /// The two lambdas convert between a certificate and its raw bytes; the accessor is built from
    /// the certificates key on this cache.
    /// </summary>
    public CollectionBase<CertificateRef> GetJkgCache()
    {
        if (this.certificates == null)
        {
            this.certificates = new StreamBackedList<CertificateRef>(this, ProxyAccessor.Create(this, ResourceCache.certificatesKey), bytes => new CertificateRef(bytes), certificate => certificate.GetRawData().ToByteArray());
        }
        return this.certificates;
    }


    public CollectionBase<BinaryPayload> GetGylCache()
    {
        if (this.binaries == null)
        {
            // Binary payloads go to and from their raw bytes unchanged.
            this.binaries = new StreamBackedList<BinaryPayload>(this, ProxyAccessor.Create(this, ResourceCache.binariesKey), bytes => new BinaryPayload(bytes), payload => payload.GetRawBytes());
        }
        return this.binaries;
    }


    public CollectionBase<EncodedPayload> GetFswCache()
    {
        if (this.payloads == null)
        {
            this.payloads = new StreamBackedList<EncodedPayload>(this, ProxyAccessor.Create(this, ResourceCache.payloadsKey), bytes => new EncodedPayload(bytes), payload => payload.GetPayload());
        }
        return this.payloads;
    }


    /// <summary>
    /// Resolves the certificate through the shared store and returns the bundle without adding
    /// anything to the lists.
    /// </summary>
    public CollectionBundle AdaptJkg(CertificateRef certificate)
    {
        ArgumentGuard.ThrowIfNull(certificate, StringTable.GetLabel(-535538146));

        return this.GetStore().GetResolution(certificate);
    }


    public void ImportSource(ContainerDefs source)
    {
        ArgumentGuard.ThrowIfNull(source, StringTable.GetLabel(-535538176));

        this.ImportEntries(this.GetStore().GetResolution(source.GetContent().GetCertificate()));

        // The content's own certificate is always imported; Next adds a second import only when
        // Next exists and carries a certificate, because the null-conditional yields null
        // otherwise.
        CertificateRef next = source.GetContent().Next?.GetCertificate();

        if (next != null)
        {
            this.ImportEntries(this.GetStore().GetResolution(next));
        }
    }


    public void ImportEntries(CollectionBundle bundle)
    {
        ArgumentGuard.ThrowIfNull(bundle, StringTable.GetLabel(-535538128));

        // Each list is fetched only when the bundle has entries for it, so an empty bundle builds
        // none of the lists.
        if (bundle.GetFirstList().Count > 0)
        {
            var certificateList = this.GetJkgCache();

            foreach (CertificateRef e in bundle.GetFirstList())
            {
                // Certificates are deduplicated with the list's Contains, while the two payload
                // lists below compare byte contents, so payload objects with identical bytes are
                // added once.
                if (!certificateList.Contains(e))
                {
                    certificateList.Add(e);
                }
            }
        }

        if (bundle.GetSecondList().Count > 0)
        {
            var binaryList = this.GetGylCache();

            foreach (BinaryPayload e in bundle.GetSecondList())
            {
                if (!binaryList.Any(existing => ArrayComparer.AreEqual(existing.GetRawBytes(), e.GetRawBytes())))
                {
                    binaryList.Add(e);
                }
            }
        }

        if (bundle.GetThirdList().Count > 0)
        {
            var payloadList = this.GetFswCache();

            foreach (EncodedPayload e in bundle.GetThirdList())
            {
                if (!payloadList.Any(existing => ArrayComparer.AreEqual(existing.GetPayload(), e.GetPayload())))
                {
                    payloadList.Add(e);
                }
            }
        }
    }


    /// <summary>
    /// Clears only the lists already built, then detaches the owner's dictionary if one exists, so
    /// arrays for lists that were never loaded are dropped too.
    /// </summary>
    public void ClearAll()
    {
        if (this.certificates != null)
        {
            this.certificates.Clear();
        }

        if (this.binaries != null)
        {
            this.binaries.Clear();
        }

        if (this.payloads != null)
        {
            this.payloads.Clear();
        }

        if (this.GetDictionary() != null)
        {
            this.owner.SetDictionary(null);
        }
    }


    public override string ToString()
    {
        // Calling the three getters here builds any list not yet created.
        return string.Format(null, StringTable.GetLabel(-535434659), this.GetJkgCache().Count, this.GetGylCache().Count, this.GetFswCache().Count);
    }


    /// <summary>
    /// List over a dictionary array of streams. The items field holds one slot per array element,
    /// null until that element is decoded. Each mutation updates the base array first and then this
    /// mirror at the same index, so the two stay aligned.
    /// </summary>
    private sealed class StreamBackedList<T> : ObjectListBase<T> where T : class
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ResourceCache owner;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Func<byte[], T> fromBytes;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Func<T, byte[]> toBytes;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly List<T> items;


        internal StreamBackedList(ResourceCache owner, IValueReference reference, Func<byte[], T> fromBytes, Func<T, byte[]> toBytes)
            : base(reference, StreamBackedList<T>.itemDescriptor)
        {
            this.owner = owner;
            this.fromBytes = fromBytes;
            this.toBytes = toBytes;

            // Filling the list with nulls lets GetItem treat a null slot as not yet read; with no
            // array the list starts empty.
            PdfArray2 array = this.GetArray();

            if (array != null)
            {
                this.items = new List<T>(array.Count);

                for (int i = 0, j = array.Count; i < j; i++)
                {
                    this.items.Add(default(T));
                }
            }
            else
            {
                this.items = new List<T>();
            }
        }


        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly ClassDescriptor itemDescriptor = new ClassDescriptor(ObjectType.Stream, 0, PdfRequirement.Required, default(Nullable<PdfRequirement>));


        private protected override T ReadItem(Value2 value)
        {
            // Reads the decoded content in full and hands the bytes to the type's factory.
            using (Stream stream = (value as ExpressionBase).OpenStream(FileAccessMode.Read, ContentEncoding.Decoded, StreamOptions.Default))
            {
                return this.fromBytes(StreamExtensions5.ToByteArray(stream));
            }
        }


        private protected override Value2 WriteItem(T value)
        {
            var bytes = this.toBytes(value);

            var streamObject = ExpressionBase.Create();

            // Only payloads over 256 bytes get FlateDecode: 300 bytes are compressed, 256 are
            // stored as they are.
            if (bytes.Length > 256)
            {
                streamObject.GetFilters().Add(FilterKind.FlateDecode);
            }

            using (var stream = streamObject.OpenStream(FileAccessMode.Write, ContentEncoding.Decoded, StreamOptions.Default))
            {
                stream.Write(bytes, 0, bytes.Length);
            }

            // Runs after the write stream is disposed, once the content is final.
            streamObject.UpdateLength(null);

            return streamObject;
        }


        private protected override T GetItem(int listIndex)
        {
            // A null slot means the element was never decoded; base.GetItem supplies it and the
            // result is cached, so later calls skip decoding.
            var item = this.items[listIndex];

            if (item == null)
            {
                this.items[listIndex] = item = base.GetItem(listIndex);
            }

            return item;
        }


        private protected override void SetItem(int listIndex, T item)
        {
            base.SetItem(listIndex, item);

            this.items[listIndex] = item;
        }


        private protected override void InsertItem(int listIndex, T item)
        {
            base.InsertItem(listIndex, item);

            this.items.Insert(listIndex, item);
        }


        private protected override void RemoveItemAt(int listIndex)
        {
            base.RemoveItemAt(listIndex);

            this.items.RemoveAt(listIndex);
        }


        private protected override bool RemoveItem(T item)
        {
            var index = this.IndexOfItem(item);

            if (index >= 0)
            {
                this.RemoveItemAt(index);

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


        private protected override bool ContainsItem(T item)
        {
            // Goes through GetItem, so every element up to a match is decoded and cached before it
            // is compared.
            for (int i = 0; i < this.items.Count; i++)
            {
                if (EqualityComparer<T>.Default.Equals(this.GetItem(i), item))
                {
                    return true;
                }
            }

            return false;
        }


        private protected override void ValidateItem(int listIndex, T item, bool userAdded)
        {
            // Null items are refused whatever the index or source.
            ArgumentGuard.ThrowIfNull(item, StringTable.GetLabel(-535376828));
        }


        private protected override void OnCleared()
        {
            // After the base clear, if none of the three keys remain in the dictionary, the
            // owner's whole dictionary is set to null.
            base.OnCleared();

            if (this.owner.HasNoStoredItems())
            {
                this.owner.Owner.SetDictionary(null);
            }
        }
    }
}
