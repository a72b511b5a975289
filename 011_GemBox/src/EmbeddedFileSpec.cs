/*
 * Wraps a PDF stream dictionary that carries an embedded file's bytes, plus an optional nested
 * parameters dictionary that holds the size, the creation and modification dates and a checksum.
 * Create registers a new stream and tags it with the embedded-file type. Open and FromFile then
 * fill it by copying source bytes through OpenWrite, which resets the stream's filter list and
 * adds FlateDecode when the extension's MIME mapping asks for compression. The parameters
 * dictionary is created only when a first value is set, and it is dropped again once its last
 * entry is cleared. Both classes register a dictionary-to-wrapper factory with ObjectSource in
 * their static constructors, and each wrapper makes itself its dictionary's Owner.
 */
using System;
using System.Diagnostics;
using System.IO;

internal sealed partial class EmbeddedFileSpec : ObjectBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName ParamsKey;

    static EmbeddedFileSpec()
    {
        ParamsKey = new VersionedName(StringTable.GetString(-1061126190), PdfObjectType.Dictionary, 112, PdfVersion.PDF_1_0, ReferenceFlags.Optional, (ReferenceFlags?)null);
        ObjectSource.Register(PdfObjectFactory.ForDictionary<EmbeddedFileSpec>(new Func<PdfDictionary, EmbeddedFileSpec>(dictionary => new EmbeddedFileSpec(dictionary))));
    }

    private EmbeddedFileSpec(PdfDictionary dictionary)
    {
        fileData = dictionary;
        // Ownership links the dictionary back to this wrapper; the nested parameters class does
        // the same with its own dictionary.
        fileData.Owner = this;
    }

    internal override ObjectSource Source => fileData;

    internal override PdfDictionary GetDictionary()
    {
        return fileData;
    }

    /// <summary>
    /// The stream is created and registered first, and its dictionary becomes the backing data; the
    /// type entry is written right after, so every spec built here starts out as an embedded file.
    /// </summary>
    internal static EmbeddedFileSpec Create()
    {
        EmbeddedFileSpec spec = new EmbeddedFileSpec(PdfStream.CreateAndRegister().GetDictionary());
        spec.ApplyDefaultType();
        return spec;
    }

    /// <summary>
    /// FileOpener.Open supplies both the source stream and the resolved Uri, and the using block
    /// disposes that stream on every path, including the early local-file return.
    /// </summary>
    internal static EmbeddedFileSpec Open(string path, out Uri uri)
    {
        using (Stream source = FileOpener.Open(path, false, false, out uri))
        {
            // A local file is re-read through FileInfo so that its creation and write times can be
            // recorded; other sources have no such times, so only the current time is stored as
            // the modification date.
            if (uri.IsFile)
            {
                return FromFile(new FileInfo(path));
            }
            EmbeddedFileSpec spec = Create();
            MimeMapper.GetMimeType(Path.GetExtension(path).ToUpperInvariant(), out string mimeType, out bool compress);
            using (Stream target = spec.OpenWrite(compress))
            {
                source.CopyTo(target);
            }
            // With FlateDecode the stored length is the compressed length, so the size comes from
            // the decoded length; without a filter the plain stream length already equals the file
            // size.
            spec.SetSize(compress ? spec.GetDictionary().Stream.GetDecodedLength() : (int?)spec.GetDictionary().Stream.GetLength());
            spec.SetModificationDate(DateTimeOffset.Now);
            spec.Subtype = mimeType;
            return spec;
        }
    }

    /// <summary>
    /// Copies a local file into a new spec and records its MIME subtype, its size, and its creation
    /// and last-write times.
    /// </summary>
    internal static EmbeddedFileSpec FromFile(FileInfo file)
    {
        EmbeddedFileSpec spec = Create();
        MimeMapper.GetMimeType(Path.GetExtension(file.Name).ToUpperInvariant(), out string mimeType, out bool compress);
        long length = file.Length;
        // Files of at most 256 bytes are stored uncompressed even when their MIME mapping asks for
        // compression, so a 200-byte file gets no FlateDecode filter.
        if (length <= 256L)
        {
            compress = false;
        }
        using (FileStream source = file.OpenRead())
        {
            using (Stream target = spec.OpenWrite(compress))
            {
                source.CopyTo(target);
            }
        }
        // The size parameter is an int, so a file longer than int.MaxValue bytes gets no size
        // entry while its data is still copied in full.
        if (length <= int.MaxValue)
        {
            spec.SetSize((int)length);
        }
        spec.SetCreationDate(new DateTimeOffset(file.CreationTime));
        spec.SetModificationDate(new DateTimeOffset(file.LastWriteTime));
        spec.Subtype = mimeType;
        return spec;
    }

    internal override void ApplyDefaultType()
    {
        SetEmbeddedType(PdfObjectType2.EmbeddedFile);
    }

    internal override PdfObjectType2 GetEmbeddedType()
    {
        return PdfObjectHelper.GetObjectType(this, false, PdfObjectType2.EmbeddedFile);
    }

    internal override void SetEmbeddedType(PdfObjectType2 type)
    {
        PdfObjectHelper.SetObjectType(this, type, false, PdfObjectType2.EmbeddedFile);
    }

    public string Subtype
    {
        get
        {
            // Returns null when the dictionary has no subtype entry; otherwise it returns the
            // entry's text form.
            return fileData.Get(PdfDictionary.SubtypeKey)?.ToString();
        }
        set
        {
            fileData.Set(PdfDictionary.SubtypeKey, value != null ? BinarySequence.Parse(value) : null);
        }
    }

    public int? GetSize()
    {
        return GetParams()?.GetSize();
    }

    public void SetSize(int? size)
    {
        if (size.HasValue)
        {
            GetOrCreateParams().SetSize(size);
            return;
        }
        RemoveParam(EmbeddedFileParams.SizeKey.GetName());
    }

    /// <summary>
    /// Returns the stream's stored length, which differs from GetSize when the data was written
    /// through FlateDecode, since Open records the decoded length in that case.
    /// </summary>
    public int GetDataLength()
    {
        return fileData.Stream.GetLength();
    }

    public DateTimeOffset? GetCreationDate()
    {
        return GetParams()?.GetCreationDate();
    }

    public void SetCreationDate(DateTimeOffset? date)
    {
        if (date.HasValue)
        {
            GetOrCreateParams().SetCreationDate(date);
            return;
        }
        RemoveParam(EmbeddedFileParams.CreationKey.GetName());
    }

    public DateTimeOffset? GetModificationDate()
    {
        return GetParams()?.GetModificationDate();
    }

    public void SetModificationDate(DateTimeOffset? date)
    {
        if (date.HasValue)
        {
            GetOrCreateParams().SetModificationDate(date);
            return;
        }
        RemoveParam(EmbeddedFileParams.ModificationKey.GetName());
    }

    public byte[] Checksum
    {
        get
        {
            // The checksum is kept as a hexadecimal PDF string; the getter returns a new array
            // copied from that string.
            return GetParams()?.GetChecksum();
        }
        set
        {
            if (value != null)
            {
                GetOrCreateParams().SetChecksum(value);
                return;
            }
            RemoveParam(EmbeddedFileParams.ChecksumKey.GetName());
        }
    }

    public Stream OpenRead()
    {
        // Reads the data after the stream's filters have been decoded, so callers see the original
        // file bytes.
        return fileData.Stream.OpenStream(StreamAccess.Read, DecodeMode.Decoded, ImageLoadOptions.Default);
    }

    public Stream OpenWrite(bool compress)
    {
        PdfStream stream = fileData.Stream;
        // Clearing the filters first makes each call define the encoding anew, so the filter list
        // always matches the data this write produces.
        stream.GetPrimaryAccessor().Clear();
        if (compress)
        {
            stream.GetPrimaryAccessor().Add(FilterName.FlateDecode);
        }
        return stream.OpenStream(StreamAccess.Write, DecodeMode.Decoded, ImageLoadOptions.Default);
    }

    private void SetParams(EmbeddedFileParams parameters)
    {
        fileData.Set(ParamsKey, parameters != null ? parameters.GetDictionary() : null);
    }

    /// <summary>
    /// Creates the parameters dictionary lazily, so reading a value never adds an empty dictionary
    /// to the file.
    /// </summary>
    private EmbeddedFileParams GetOrCreateParams()
    {
        EmbeddedFileParams parameters = GetParams();
        if (parameters == null)
        {
            SetParams(parameters = EmbeddedFileParams.CreateEmpty());
        }
        return parameters;
    }

    private void RemoveParam(BinarySequence name)
    {
        EmbeddedFileParams parameters = GetParams();
        if (parameters == null)
        {
            return;
        }
        // The parameters entry is dropped only when this call actually removed a key and left the
        // dictionary empty. For example, if only a size is stored, SetSize(null) removes it and
        // the whole parameters entry goes, so GetSize then returns null.
        if (parameters.paramsData.Remove(name) && parameters.paramsData.Count == 0)
        {
            fileData.Remove(ParamsKey.GetName());
        }
    }

    private sealed partial class EmbeddedFileParams : ObjectBase
    {
        /// <summary>
        /// Key names for the four optional entries of the parameters dictionary; RemoveParam uses
        /// their names to delete single entries.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly VersionedName SizeKey;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly VersionedName CreationKey;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly VersionedName ModificationKey;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly VersionedName ChecksumKey;

        static EmbeddedFileParams()
        {
            SizeKey = new VersionedName(StringTable.GetString(-1060905710), PdfObjectType.Number, 112, PdfVersion.PDF_1_0, ReferenceFlags.Optional, (ReferenceFlags?)null);
            CreationKey = new VersionedName(StringTable.GetString(-1060962172), PdfObjectType.String, 112, PdfVersion.PDF_1_0, ReferenceFlags.Optional, (ReferenceFlags?)null);
            ModificationKey = new VersionedName(StringTable.GetString(-1061127832), PdfObjectType.String, 112, PdfVersion.PDF_1_0, ReferenceFlags.Optional, (ReferenceFlags?)null);
            ChecksumKey = new VersionedName(StringTable.GetString(-1061126205), PdfObjectType.String, 112, PdfVersion.PDF_1_0, ReferenceFlags.Optional, (ReferenceFlags?)null);
            ObjectSource.Register(PdfObjectFactory.ForDictionary<EmbeddedFileParams>(new Func<PdfDictionary, EmbeddedFileParams>(dictionary => new EmbeddedFileParams(dictionary))));
        }

        private EmbeddedFileParams(PdfDictionary dictionary)
        {
            paramsData = dictionary;
            paramsData.Owner = this;
        }

        internal override ObjectSource Source => paramsData;

        internal override PdfDictionary GetDictionary()
        {
            return paramsData;
        }

        internal static EmbeddedFileParams CreateEmpty()
        {
            return new EmbeddedFileParams(PdfDictionary.Create());
        }

        public int? GetSize()
        {
            // A missing entry yields null through the null-conditional call, not zero.
            return ((PdfInteger)paramsData.Get(SizeKey))?.GetValue();
        }

        public void SetSize(int? size)
        {
            paramsData.Set(SizeKey, PdfInteger.FromNullable(size));
        }

        public DateTimeOffset? GetCreationDate()
        {
            return PdfExtensions.ParseDateOrNull((PdfString)paramsData.Get(CreationKey));
        }

        public void SetCreationDate(DateTimeOffset? date)
        {
            paramsData.Set(CreationKey, PdfExtensions.FromNullableDate(date));
        }

        public DateTimeOffset? GetModificationDate()
        {
            return PdfExtensions.ParseDateOrNull((PdfString)paramsData.Get(ModificationKey));
        }

        public void SetModificationDate(DateTimeOffset? date)
        {
            paramsData.Set(ModificationKey, PdfExtensions.FromNullableDate(date));
        }

        public byte[] GetChecksum()
        {
            PdfString checksum = (PdfString)paramsData.Get(ChecksumKey);
            if (checksum == null)
            {
                return null;
            }
            return checksum.GetSegment().ToArray();
        }

        public void SetChecksum(byte[] checksum)
        {
            // Null passes null to Set; otherwise the bytes are stored with hexadecimal string
            // encoding.
            paramsData.Set(ChecksumKey, checksum != null ? PdfString.Create(StringEncoding.Hexadecimal, checksum) : null);
        }
    }
}
