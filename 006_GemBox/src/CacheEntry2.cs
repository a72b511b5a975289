/*
 * Wraps a PDF dictionary that describes a file and keeps its entries consistent: names under
 * several file-name keys, a URL marker, a volatile flag, embedded and related file entries,
 * description, thumbnail, relationship and collection item. The factory methods build the
 * dictionary, set the name and attach an EmbeddedFileSpec. Attaching a spec also rewrites the
 * related-files entry and makes the dictionary indirect. Names are read through FindFileName,
 * which tries the keys in a platform-dependent order fixed once by the static constructor.
 * FileSpecPairList exposes the related-files array as name/spec pairs.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

internal sealed partial class CacheEntry2 : CidSystemInfoBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor FileSystemKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor FileNameKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor UnicodeFileNameKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor DosFileNameKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor MacFileNameKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor UnixFileNameKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor VolatileKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor EmbeddedFilesKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor RelatedFilesKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor DescriptionKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor ThumbnailKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor RelationshipKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor CollectionItemKey;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Utf8Sequence UrlFileSystem;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor[] FileNameKeys;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private FileSpecPairList? _fileSpecPairs;

    /// <summary>
    /// The key fields must be assigned before CreateFileNameKeys reads them, or the order array
    /// would hold nulls. The last step registers a factory with DataSource2 that builds a
    /// CacheEntry2 around a given dictionary.
    /// </summary>
    static CacheEntry2()
    {
        FileSystemKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864697101), PdfObjectType2.Name, 110, PdfVersion.PDF_1_0, PdfRequirement.Optional, default);
        FileNameKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865223737), PdfObjectType2.ByteString, 110, PdfVersion.PDF_1_0, PdfRequirement.Optional, default);
        UnicodeFileNameKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864736803), PdfObjectType2.ByteString, 110, PdfVersion.PDF_1_7, PdfRequirement.Optional, default);
        DosFileNameKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864736828), PdfObjectType2.ByteString, 110, PdfVersion.PDF_1_0, PdfRequirement.Optional, default);
        MacFileNameKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864736822), PdfObjectType2.ByteString, 110, PdfVersion.PDF_1_0, PdfRequirement.Optional, default);
        UnixFileNameKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864737232), PdfObjectType2.ByteString, 110, PdfVersion.PDF_1_0, PdfRequirement.Optional, default);
        VolatileKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222633), PdfObjectType2.Boolean, 111, PdfVersion.PDF_1_2, PdfRequirement.Optional, default);
        EmbeddedFilesKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864737243), PdfObjectType2.Dictionary, 111, PdfVersion.PDF_1_3, PdfRequirement.Optional, default);
        RelatedFilesKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864737236), PdfObjectType2.Dictionary, 111, PdfVersion.PDF_1_3, PdfRequirement.Optional, default);
        DescriptionKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864737261), PdfObjectType2.String, 111, PdfVersion.PDF_1_6, PdfRequirement.Optional, default);
        ThumbnailKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864737256), PdfObjectType2.Stream, 0, PdfVersion.PDF_2_0, PdfRequirement.Optional, default);
        RelationshipKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864737268), PdfObjectType2.Name, 0, PdfVersion.PDF_2_0, PdfRequirement.Optional, default);
        CollectionItemKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864737177), PdfObjectType2.Dictionary, 0, PdfVersion.PDF_2_0, PdfRequirement.Optional, default);
        UrlFileSystem = Utf8Sequence.Intern(ResourceStrings.GetString(-1864737170));
        FileNameKeys = CreateFileNameKeys();
        DataSource2.RegisterFactory(TypeFactory.Create<CacheEntry2>(dictionary => new CacheEntry2(dictionary)));
    }

    /// <summary>
    /// Setting Wrapper lets code that holds only the dictionary reach this wrapper, the same link
    /// OwnerDocument follows on the owner dictionary.
    /// </summary>
    private CacheEntry2(PdfDictionary dictionary)
    {
        _dictionary = dictionary;

        _dictionary.Wrapper = this;
    }

    internal override DataSource2
        Source { get => _dictionary; }

    internal override PdfDictionary AsDictionary()
    {
        return _dictionary;
    }

    /// <summary>
    /// Starts from a new indirect dictionary, applies the default Filespec flags, then sets the
    /// name; a null or empty name throws from SetFileName.
    /// </summary>
    internal static CacheEntry2 Create(string fileName)
    {
        var entry = new CacheEntry2(PdfDictionary.CreateIndirect(0));
        entry.InitializeDefaults();
        entry.SetFileName(fileName);
        return entry;
    }

    /// <summary>
    /// Same as Create but also writes the URL marker, so HasTypeMarker returns true.
    /// </summary>
    internal static CacheEntry2 CreateUrl(string url)
    {
        var entry = Create(url);
        entry.SetTypeMarker(true);
        return entry;
    }

    /// <summary>
    /// Throws for a null or empty path. A file URI keeps only the last path segment as the name
    /// ("/docs/a.txt" gives "a.txt"); any other URI keeps the whole string and is marked as a URL.
    /// With an entry map, makeUnique lets MakeUniqueName change the name and produce the key;
    /// otherwise MakeKey builds the key and the name is unchanged. Without a map, key is null.
    /// Assigning FileLocation last attaches the spec and registers the dictionary.
    /// </summary>
    internal static CacheEntry2 CreateFromFile(string path, EntryMap? entryMap, bool makeUnique, int index, out ByteSequence? key)
    {
        if (string.IsNullOrEmpty(path))
            throw new ArgumentNullException(ResourceStrings.GetString(-1864737196), ResourceStrings.GetString(-1865300874));

        string fileName;
        bool isUrl;
        var fileSpec = EmbeddedFileSpec.CreateFromFile(path, out var uri);
        if (uri.IsFile)
        {
            fileName = Path.GetFileName(path);
            isUrl = false;
        }
        else
        {
            fileName = path;
            isUrl = true;
        }

        if (entryMap != null)
        {
            if (makeUnique)
                fileName = entryMap.MakeUniqueName(fileName, isUrl, index, out key);
            else
                key = EntryMap.MakeKey(fileName, index);
        }
        else
        {
            key = null;
        }

        var entry = Create(fileName);
        if (isUrl)
            entry.SetTypeMarker(true);
        entry.FileLocation = fileSpec;
        return entry;
    }

    /// <summary>
    /// Names the entry after file.Name; it is never marked as a URL and no map key is produced.
    /// </summary>
    internal static CacheEntry2 CreateFromFile(FileInfo file)
    {
        var fileSpec = EmbeddedFileSpec.CreateFromFileInfo(file);
        var entry = Create(file.Name);
        entry.FileLocation = fileSpec;
        return entry;
    }

    internal override void InitializeDefaults()
    {
        SetFlags(AccessFlags.Filespec);
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfDocument2? OwnerDocument => (PdfDocument2?) _dictionary.Owner?.Wrapper;

    internal override AccessFlags GetFlags()
    {
        return AnnotationExtensions.GetFlagValue(this, false, AccessFlags.Filespec);
    }

    internal override void SetFlags(AccessFlags a)
    {
        AnnotationExtensions.SetFlagValue(this, a, false, AccessFlags.Filespec);
    }

    /// <summary>
    /// True only when the FileSystemKey value equals UrlFileSystem; an absent value gives false.
    /// </summary>
    public bool HasTypeMarker()
    {
        return UrlFileSystem?.Equals(_dictionary.GetInheritableValue(FileSystemKey)) ?? false;
    }

    /// <summary>
    /// Passing false writes null in place of the marker.
    /// </summary>
    public void SetTypeMarker(bool a)
    {
        _dictionary.SetInheritableValue(FileSystemKey, a ? UrlFileSystem : null);
    }

    /// <summary>
    /// Takes the first name found in FileNameKeys order. A value under UnicodeFileNameKey is
    /// converted with ToString, while a value under any other key is decoded with the UTF-16
    /// reader. Returns null when no name key is present.
    /// </summary>
    public string? GetFileNameText()
    {
        var str = (ByteSequence?) FindFileName(_dictionary, out var name);
        if (str != null)
            return !ReferenceEquals(name, UnicodeFileNameKey) ? str.ToEncodedString(ByteReaderFactory.GetUtf16()) : str.ToString();

        return null;
    }

    /// <summary>
    /// Throws for null or empty input. The name is written under UnicodeFileNameKey and, UTF-8
    /// encoded as a literal, under FileNameKey. The three platform-specific names are dropped so
    /// none of them can disagree with the new one.
    /// </summary>
    public void SetFileName(string filePath)
    {
        if (string.IsNullOrEmpty(filePath))
            throw new ArgumentNullException(ResourceStrings.GetString(-1864737191), ResourceStrings.GetString(-1865300874));

        _dictionary.SetInheritableValue(UnicodeFileNameKey, ByteSequence.Parse(filePath));
        _dictionary.SetInheritableValue(FileNameKey, ByteSequence.ParseWithEncoding(filePath, (EncodingKind2) ByteReaderFactory.GetUtf8(), StringEncodingKind.Literal));
        _dictionary.Remove(DosFileNameKey.GetKey());
        _dictionary.Remove(MacFileNameKey.GetKey());
        _dictionary.Remove(UnixFileNameKey.GetKey());

        // If the embedded-files sub-dictionary holds its file under another name key, or holds
        // more than one entry, SetFileEntry moves the file reference so that FileNameKey is the
        // only name key holding it. A sub-dictionary with a single FileNameKey entry is left
        // alone. A non-null result from FindFileName implies collection is not null.
        var collection = (PdfDictionary?) _dictionary.GetInheritableValue(EmbeddedFilesKey);
        if (FindFileName(collection, out var name) is { } lfu)
            if (!ReferenceEquals(name, FileNameKey) || collection!.Count != 1)
            {
                SetFileEntry(EmbeddedFilesKey, (ContainerObject) lfu);
            }

        // Same normalisation for the related-files sub-dictionary.
        collection = (PdfDictionary?) _dictionary.GetInheritableValue(RelatedFilesKey);
        if (FindFileName(collection, out name) is { } xhp)
            if (!ReferenceEquals(name, FileNameKey) || collection!.Count != 1)
            {
                SetFileEntry(RelatedFilesKey, (ContainerObject) xhp);
            }
    }

    /// <summary>
    /// Compares by reference with the shared BoolFlag true instance, so only that object counts as
    /// set; an absent key gives false.
    /// </summary>
    public bool IsVolatile()
    {
        return ReferenceEquals(_dictionary.GetInheritableValue(VolatileKey), BoolFlag.GetTrue());
    }

    /// <summary>
    /// Passing false writes null rather than a stored false value.
    /// </summary>
    public void SetVolatile(bool isVolatile)
    {
        _dictionary.SetInheritableValue(VolatileKey, isVolatile ? BoolFlag.GetTrue() : null);
    }

    /// <summary>
    /// Write-only. A non-null spec is stored by its stream under EmbeddedFilesKey, the
    /// related-files entry is normalised as in SetFileName, and EnsureRegistered makes the
    /// dictionary indirect. Assigning null removes both the embedded and the related entries.
    /// </summary>
    public EmbeddedFileSpec? FileLocation
    {
        private set
        {
            if (value != null)
            {
                SetFileEntry(EmbeddedFilesKey, value.GetPdfObject().StreamValue);

                var collection = (PdfDictionary?) _dictionary.GetInheritableValue(RelatedFilesKey);

                if (FindFileName(collection, out var name) is { } obj)
                    if (!ReferenceEquals(name, FileNameKey) || collection!.Count != 1)
                    {
                        SetFileEntry(RelatedFilesKey, (ContainerObject) obj);
                    }

                EnsureRegistered();
            }
            else
            {
                _dictionary.Remove(EmbeddedFilesKey.GetKey());
                _dictionary.Remove(RelatedFilesKey.GetKey());
            }
        }
    }

    /// <summary>
    /// Attaches a new empty spec and returns it so the caller can fill it in; any earlier file
    /// reference is replaced.
    /// </summary>
    public EmbeddedFileSpec CreateFileLocation()
    {
        EmbeddedFileSpec iOTarget = EmbeddedFileSpec.CreateEmpty();
        this.FileLocation = iOTarget;
        return iOTarget;
    }

    /// <summary>
    /// Like the overload above, but builds the spec from a file path; the URI it reports is
    /// discarded.
    /// </summary>
    public EmbeddedFileSpec CreateFileLocation(string filePath)
    {
        EmbeddedFileSpec iOTarget = EmbeddedFileSpec.CreateFromFile(filePath, out _);
        this.FileLocation = iOTarget;
        return iOTarget;
    }
    /// <summary>
    /// The cached view holds no items of its own and reads the related-files array on every call.
    /// </summary>
    public EntryCollectionBase<KeyValuePair<ByteSequence, EmbeddedFileSpec>> FileSpecPairs => _fileSpecPairs ??= new FileSpecPairList(this);

    /// <summary>
    /// Throws for a null name; the new empty spec is added through FileSpecPairs and returned for
    /// the caller to fill in.
    /// </summary>
    public EmbeddedFileSpec AddEmbeddedFile(ByteSequence name)
    {
        ArgumentValidator.NotNull(name, ResourceStrings.GetString(-1865332412));

        var iOTarget = EmbeddedFileSpec.CreateEmpty();

        FileSpecPairs.Add(new KeyValuePair<ByteSequence, EmbeddedFileSpec>(name, iOTarget));
        return iOTarget;
    }

    /// <summary>
    /// Returns null when the key is absent; set converts the string with ByteSequence.FromNullable.
    /// </summary>
    public string? Description
    {
        get
        {
            return _dictionary.GetInheritableValue(DescriptionKey)?.ToString();
        }
        set
        {
            _dictionary.SetInheritableValue(DescriptionKey, ByteSequence.FromNullable(value));
        }
    }

    /// <summary>
    /// Created on the first call around the same dictionary and cached in _metadata.
    /// </summary>
    public PdfDictionaryMap GetMetadata()
    {
        return _metadata ??= new PdfDictionaryMap(_dictionary);
    }

    /// <summary>
    /// Returns null at the first missing link: no owning document, no session, this entry absent
    /// from the document's entry map, or no non-empty item in the session store. The key string
    /// from the map is turned into a store index with EntryMap.GetKeyIndex.
    /// </summary>
    public CacheContext? EmbeddedFile
    {
        get
        {
            var document = OwnerDocument;
            if (document == null)
                return null;
            var session = document.Session;
            if (session == null)
                return null;
            if (!document.GetEntryMap().TryGetKey(this, out var str))
                return null;

            var file = session.GetStore().Find(EntryMap.GetKeyIndex(str));
            if (file == null || file.IsEmpty())
                return null;

            return file;
        }
    }

    /// <summary>
    /// Write-only; stores the thumbnail dictionary's stream value, or null when value is null.
    /// </summary>
    public DecodeParmsKey?
        Preview { set => _dictionary.SetInheritableValue(ThumbnailKey, value?.AsDictionary().StreamValue); }

    public void SetRelationship(RelationshipKind a)
    {
        // Unspecified writes null; any other value is stored as its PDF name.
        _dictionary.SetInheritableValue(RelationshipKey, a == RelationshipKind.Unspecified ? null : EnumConverter.ToPdfName(a));
    }

    internal bool HasRelationship() => _dictionary.ContainsKey(RelationshipKey.GetKey());

    /// <summary>
    /// Unlike SetRelationship, this writes the name even for Unspecified.
    /// </summary>
    internal void SetRelationshipValue(RelationshipKind a)
    {
        _dictionary.SetInheritableValue(RelationshipKey, EnumConverter.ToPdfName(a));
    }

    /// <summary>
    /// Write-only; stores a reference to the item's dictionary, or null.
    /// </summary>
    public CollectionItem? CollectionItemData
    {
        private set
        {
            _dictionary.SetInheritableValue(CollectionItemKey, value?.AsDictionary().GetReference(true));
        }
    }

    public CollectionItem SetCollectionItem(string name)
    {
        var item = CollectionItem.Create(name);
        CollectionItemData = item;
        return item;
    }

    /// <summary>
    /// Falls back to the base text when no file-name key is present.
    /// </summary>
    public override string ToString()
    {
        return GetFileNameText() ?? base.ToString();
    }

    /// <summary>
    /// Scans FileNameKeys in order and returns the first value present, with the matching key in
    /// pdfName so callers can tell which name they got. For example, on Linux a dictionary holding
    /// only the DOS and Unix names yields the Unix value. A null dictionary or no match gives null
    /// for both.
    /// </summary>
    private static Operand? FindFileName(PdfDictionary? pdfCollectionBase, out PdfKeyDescriptor? pdfName)
    {
        if (pdfCollectionBase == null)
        {
            pdfName = null;
            return null;
        }
        else
        {
            for (var index = 0; index < FileNameKeys.Length; ++index)
            {
                pdfName = FileNameKeys[index];
                if (pdfCollectionBase.GetInheritableValue(pdfName) is { } u07)
                    return u07;
            }

            pdfName = null;
            return null;
        }
    }

    /// <summary>
    /// Null removes the sub-dictionary entry. A missing or indirect sub-dictionary is replaced by a
    /// new direct one sized for one entry, and the indirect object itself is left unchanged. An
    /// existing direct one loses all its name keys. The file reference then goes under FileNameKey
    /// only.
    /// </summary>
    private void SetFileEntry(PdfKeyDescriptor pdfName, ContainerObject? fileSpecification)
    {
        if (fileSpecification == null)
        {
            _dictionary.Remove(pdfName.GetKey());
            return;
        }

        var c7p = (PdfDictionary?) _dictionary.GetInheritableValue(pdfName);
        if (c7p == null || c7p.IsIndirect())
            _dictionary.SetInheritableValue(pdfName, c7p = PdfDictionary.Create(1));
        else
            for (var index = 0; index < FileNameKeys.Length; ++index)
                c7p.Remove(FileNameKeys[index].GetKey());

        c7p.SetInheritableValue(FileNameKey, fileSpecification.GetReference(true));
    }

    /// <summary>
    /// Resets the flags to Filespec if they differ. If the dictionary is still direct, it is then
    /// made indirect: inside its container source when it has one, otherwise through
    /// IndirectObject.Create.
    /// </summary>
    private void EnsureRegistered()
    {
        if (GetFlags() != AccessFlags.Filespec)
            SetFlags(AccessFlags.Filespec);
        if (_dictionary.IsIndirect())
            return;

        var source = (DataSource2?) _dictionary.Container;
        if (source == null)
            IndirectObject.Create(_dictionary);
        else
            source.AddObject(_dictionary);
    }

    /// <summary>
    /// UnicodeFileNameKey and FileNameKey always come first, and the current platform's own key is
    /// tried next; unrecognised platforms use the Windows order.
    /// </summary>
    private static PdfKeyDescriptor[] CreateFileNameKeys()
    {
        if (PlatformInfo.IsWindows())
            return new PdfKeyDescriptor[5] { UnicodeFileNameKey, FileNameKey, DosFileNameKey, MacFileNameKey, UnixFileNameKey };
        else if (PlatformInfo.IsLinux())
            return new PdfKeyDescriptor[5] { UnicodeFileNameKey, FileNameKey, UnixFileNameKey, DosFileNameKey, MacFileNameKey };
        else if (PlatformInfo.IsMacOS())
            return new PdfKeyDescriptor[5] { UnicodeFileNameKey, FileNameKey, MacFileNameKey, DosFileNameKey, UnixFileNameKey };
        else
            return new PdfKeyDescriptor[5] { UnicodeFileNameKey, FileNameKey, DosFileNameKey, MacFileNameKey, UnixFileNameKey };
    }

    /// <summary>
    /// List view over a flat array stored as the file entry of the related-files sub-dictionary.
    /// Names and spec references alternate, so pair i sits at slots 2i and 2i+1. For [n0, r0, n1,
    /// r1], PairCount is 2 and pair 1 is at slots 2 and 3.
    /// </summary>
    private sealed class FileSpecPairList : EntryCollectionBase<KeyValuePair<ByteSequence, EmbeddedFileSpec>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly CacheEntry2 _owner;

        internal FileSpecPairList(CacheEntry2 owner) : base(null)
        {
            _owner = owner;
        }

        private PdfArray? GetNamesArray()
        {
            // Null when there is no related-files sub-dictionary or no name key in it; the value
            // found must be an array.
            return (PdfArray?) FindFileName((PdfDictionary?) _owner._dictionary.GetInheritableValue(RelatedFilesKey), out _);
        }

        private PdfArray GetOrCreateNamesArray()
        {
            var namesArray = GetNamesArray();
            if (namesArray == null)
                _owner.SetFileEntry(RelatedFilesKey, namesArray = PdfArray.Create(2));
            return namesArray;
        }

        internal override DataSource2 Source
        {
            get => GetNamesArray();
        }

        internal override PdfArray GetStreamView()
        {
            return GetNamesArray();
        }

        internal override ElementNode GetNameTable()
        {
            throw new NotSupportedException();
        }

        internal override ListAdapterBase GetListAdapter()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reports the array's GetItemCount, whereas GetCountSafe reports pairs.
        /// </summary>
        private protected override int GetCount()
        {
            return GetNamesArray()?.GetItemCount() ?? 0;
        }

        private protected override int GetCountSafe() => PairCount();

        private int PairCount()
        {
            var namesArray = GetNamesArray();
            return namesArray != null ? namesArray.Count / 2 : 0;
        }

        private protected override KeyValuePair<ByteSequence, EmbeddedFileSpec> FromNative(Operand a)
        {
            throw new NotSupportedException();
        }

        private protected override Operand ToNative(KeyValuePair<ByteSequence, EmbeddedFileSpec> a)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Throws for a null name or spec, and for an index outside 0 to PairCount−1. Both slots of
        /// the pair are then overwritten; index 1 writes slots 2 and 3.
        /// </summary>
        private protected override void SetEntryAt(int index, KeyValuePair<ByteSequence, EmbeddedFileSpec> embeddedFile)
        {
            if (embeddedFile.Key == null || embeddedFile.Value == null)
                throw new ArgumentNullException(ResourceStrings.GetString(-1864736892));
            if (index < 0 || index >= PairCount())
                throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864736887), (object) index, StringFormatter.FormatRange((object) 0, (object) (PairCount() - 1)));

            var namesArray = GetNamesArray()!;
            index *= 2;
            namesArray[index] = embeddedFile.Key;
            namesArray[index + 1] = embeddedFile.Value.GetPdfObject().StreamValue.ToReference();
        }

        /// <summary>
        /// Accepts 0 to PairCount inclusive, so index equal to PairCount appends. The first pair
        /// needs an embedded file with a name key already attached, or InvalidOperationException is
        /// thrown. The name goes in at 2i and the reference at 2i+1.
        /// </summary>
        private protected override void InsertItem(int index, KeyValuePair<ByteSequence, EmbeddedFileSpec> embeddedFile)
        {
            if (embeddedFile.Key == null || embeddedFile.Value == null)
                throw new ArgumentNullException(ResourceStrings.GetString(-1864736770));

            var num = PairCount();
            if (index < 0 || index > num)
                throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864736797), (object) index, StringFormatter.FormatRange((object) 0, (object) PairCount()));
            if (num == 0 && FindFileName((PdfDictionary?) _owner._dictionary.GetInheritableValue(EmbeddedFilesKey), out _) == null)
                throw new InvalidOperationException(ResourceStrings.GetString(-1864736940));

            var namesArray = GetOrCreateNamesArray();
            index *= 2;
            namesArray.Insert(index, embeddedFile.Key);
            namesArray.Insert(index + 1, embeddedFile.Value.GetPdfObject().StreamValue.ToReference());
        }

        /// <summary>
        /// Removes slot 2i+1 before 2i so the first removal doesn't shift the second slot. When the
        /// last pair goes, the whole related-files entry is removed rather than leaving an empty
        /// array.
        /// </summary>
        private protected override void RemoveAt(int index)
        {
            if (index < 0 || index >= PairCount())
                throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864736792), (object) index, StringFormatter.FormatRange((object) 0, (object) (PairCount() - 1)));

            var namesArray = GetNamesArray()!;
            index *= 2;
            namesArray.RemoveAt(index + 1);
            namesArray.RemoveAt(index);

            if (namesArray.Count == 0)
                _owner._dictionary.Remove(RelatedFilesKey.GetKey());
        }

        /// <summary>
        /// Drops the whole related-files entry, array included.
        /// </summary>
        private protected override void ClearItems()
        {
            _owner._dictionary.Remove(RelatedFilesKey.GetKey());
        }

        /// <summary>
        /// The base call's result is discarded. Names match by Equals but specs only by reference,
        /// so an equal but distinct spec object is not found.
        /// </summary>
        private protected override int IndexOfItem(KeyValuePair<ByteSequence, EmbeddedFileSpec> item)
        {
            base.IndexOfItem(item);

            for (var index = 0; index < PairCount(); ++index)
            {
                var kvp = GetEntryAt(index);
                if (kvp.Key.Equals(item.Key) && ReferenceEquals(kvp.Value, item.Value))
                    return index;
            }

            return -1;
        }
    }
}
