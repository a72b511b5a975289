/*
 * Wraps a PDF file specification dictionary and keeps its file-name, embedded-file, related-file
 * and other entries consistent. The static constructor builds the key descriptors, orders the
 * file-name keys for the host platform and registers a factory that wraps dictionaries of this
 * kind. A name is written under both the Unicode key and the byte-string key. The embedded stream
 * and the related-files array each sit in a sub-dictionary under the byte-string key, so reads go
 * through FindEntry, which takes the first key present in FileNameKeys order. Attaching a location
 * also ensures the dictionary is typed and registered as an object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using SkiaSharp;

internal sealed partial class FileSpecification : ObjectBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName FileSystemKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName FileKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName UnicodeFileKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName DosFileKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName MacFileKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName UnixFileKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName VolatileKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName EmbeddedFileKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName RelatedFilesKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName DescriptionKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName ThumbnailKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName RelationshipKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName CollectionKey;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly BinarySequence UrlFileSystem;

	/// <summary>
	/// Lookup order for file names: the Unicode key, the byte-string key, then the three platform
	/// keys with the host's own key first. Built by GetFileNameKeys.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly VersionedName[] FileNameKeys;

	/// <summary>
	/// Created on first use of RelatedFiles and reused afterwards. It rereads the dictionary on
	/// each access instead of caching entries.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private RelatedFileCollection relatedFileCollection;

	static FileSpecification()
	{
		FileSystemKey = new VersionedName(StringTable.GetString(-1060955553), PdfObjectType.Name, 110, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);
		FileKey = new VersionedName(StringTable.GetString(-1060730242), PdfObjectType.ByteString, 110, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);
		UnicodeFileKey = new VersionedName(StringTable.GetString(-1061130050), PdfObjectType.ByteString, 110, PdfVersion.PDF_1_7, ReferenceFlags.Optional, null);
		DosFileKey = new VersionedName(StringTable.GetString(-1061130057), PdfObjectType.ByteString, 110, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);
		MacFileKey = new VersionedName(StringTable.GetString(-1061130103), PdfObjectType.ByteString, 110, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);
		UnixFileKey = new VersionedName(StringTable.GetString(-1061130109), PdfObjectType.ByteString, 110, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);
		VolatileKey = new VersionedName(StringTable.GetString(-1060729874), PdfObjectType.Boolean, 111, PdfVersion.PDF_1_2, ReferenceFlags.Optional, null);
		EmbeddedFileKey = new VersionedName(StringTable.GetString(-1061130090), PdfObjectType.Dictionary, 111, PdfVersion.PDF_1_3, ReferenceFlags.Optional, null);
		RelatedFilesKey = new VersionedName(StringTable.GetString(-1061130001), PdfObjectType.Dictionary, 111, PdfVersion.PDF_1_3, ReferenceFlags.Optional, null);
		DescriptionKey = new VersionedName(StringTable.GetString(-1061130016), PdfObjectType.String, 111, PdfVersion.PDF_1_6, ReferenceFlags.Optional, null);
		ThumbnailKey = new VersionedName(StringTable.GetString(-1061129989), PdfObjectType.Stream, 0, PdfVersion.PDF_2_0, ReferenceFlags.Optional, null);
		RelationshipKey = new VersionedName(StringTable.GetString(-1061130033), PdfObjectType.Name, 0, PdfVersion.PDF_2_0, ReferenceFlags.Optional, null);
		CollectionKey = new VersionedName(StringTable.GetString(-1061130028), PdfObjectType.Dictionary, 0, PdfVersion.PDF_2_0, ReferenceFlags.Optional, null);
		// Value stored under FileSystemKey to mark a URL specification; HasFileSpecType tests for
		// it with Equals.
		UrlFileSystem = BinarySequence.Intern(StringTable.GetString(-1061130195));
		// Must run after the five file-name keys above are assigned, because the array copies
		// their values at this point.
		FileNameKeys = GetFileNameKeys();
		// Registers the factory so that a dictionary read as a file specification is wrapped by
		// this class.
		ObjectSource.Register(PdfObjectFactory.ForDictionary<FileSpecification>(new Func<PdfDictionary, FileSpecification>((PdfDictionary source) => new FileSpecification(source))));
	}

	private FileSpecification(PdfDictionary source)
	{
		dictionary = source;
		// Back-link from the dictionary to this wrapper; OwnerDocument follows the same link on
		// the owning dictionary.
		dictionary.Wrapper = this;
	}

	internal override ObjectSource Source
	{
		get
		{
			return dictionary;
		}
	}

	[SpecialName]
	internal override PdfDictionary GetNativeDictionary()
	{
		return dictionary;
	}

	internal static FileSpecification Create(string name)
	{
		// Starts from a new empty dictionary, writes the type entry, then the name. A null or
		// empty name throws from SetFileName.
		FileSpecification fileSpecification = new FileSpecification(PdfDictionary.CreateNew(0));
		fileSpecification.InitializeType();
		fileSpecification.SetFileName(name);
		return fileSpecification;
	}

	internal static FileSpecification CreateVolatile(string name)
	{
		FileSpecification fileSpecification = Create(name);
		// Sets the URL file-system marker rather than the Volatile entry.
		fileSpecification.SetFileSpecType(value: true);
		return fileSpecification;
	}

	internal static FileSpecification FromPath(string name, EntryCollection names, bool unique, int generation, out PdfString key)
	{
		if (string.IsNullOrEmpty(name))
		{
			throw new ArgumentNullException(StringTable.GetString(-1061130201), StringTable.GetString(-1060905054));
		}
		string text;
		bool isUri;
		Uri uri;
		EmbeddedFileSpec location = EmbeddedFileSpec.Open(name, out uri);
		// File URIs keep only the last path segment, so a local path becomes a bare file name. Any
		// other URI keeps the full string and is marked as a URL specification.
		if (uri.IsFile)
		{
			text = Path.GetFileName(name);
			isUri = false;
		}
		else
		{
			text = name;
			isUri = true;
		}
		if (names != null)
		{
			// When uniqueness is requested, the collection registers the name and may return a
			// changed one, which becomes the stored file name. Otherwise only a key is built from
			// the name and generation. Without a collection, the key is null.
			if (unique)
			{
				text = names.Register(text, isUri, generation, out key);
			}
			else
			{
				key = EntryCollection.CreateKey(text, generation);
			}
		}
		else
		{
			key = null;
		}
		FileSpecification fileSpecification = Create(text);
		if (isUri)
		{
			fileSpecification.SetFileSpecType(value: true);
		}
		// Attaching the location also stores the embedded stream and registers the dictionary; see
		// FileLocation.
		fileSpecification.FileLocation = location;
		return fileSpecification;
	}

	internal static FileSpecification FromFileInfo(FileInfo file)
	{
		EmbeddedFileSpec location = EmbeddedFileSpec.FromFile(file);
		// FileInfo.Name drops the directory, so only the file name is stored.
		FileSpecification fileSpecification = Create(file.Name);
		fileSpecification.FileLocation = location;
		return fileSpecification;
	}

	internal override void InitializeType()
	{
		SetObjectType(PdfObjectType2.Filespec);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PdfDocument OwnerDocument
	{
		get
		{
			return (PdfDocument)dictionary.OwningDictionary?.Wrapper;
		}
	}

	[SpecialName]
	internal override PdfObjectType2 GetObjectType()
	{
		return PdfObjectHelper.ReadObjectType(this, false, PdfObjectType2.Filespec);
	}

	[SpecialName]
	internal override void SetObjectType(PdfObjectType2 value)
	{
		PdfObjectHelper.WriteObjectType(this, value, false, PdfObjectType2.Filespec);
	}

	public bool HasFileSpecType()
	{
		// True only when the FS entry equals the interned URL marker; any other value, or a
		// missing one, gives false.
		return UrlFileSystem.Equals(dictionary.Get(FileSystemKey));
	}

	public void SetFileSpecType(bool value)
	{
		dictionary.Set(FileSystemKey, value ? UrlFileSystem : null);
	}

	public string GetFileName()
	{
		VersionedName key;
		PdfString fileName = (PdfString)FindEntry(dictionary, out key);
		if (fileName != null)
		{
			// Only the Unicode entry is taken as text directly; a byte-string or platform entry is
			// decoded with EncodingBase's encoding. Null is returned when no name key is present.
			if (key != UnicodeFileKey)
			{
				return fileName.Decode(EncodingBase.GetEncoding());
			}
			return fileName.ToString();
		}
		return null;
	}

	public void SetFileName(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			throw new ArgumentNullException(StringTable.GetString(-1061130182), StringTable.GetString(-1060905054));
		}
		// Both the Unicode and byte-string names are written and the platform-specific names are
		// dropped, so GetFileName then finds the Unicode entry first.
		dictionary.Set(UnicodeFileKey, PdfString.Create(name));
		dictionary.Set(FileKey, PdfString.Create(name, (CodecKind)EncodingBase.GetCodecKind(), StringEncoding.Literal));
		dictionary.Remove(DosFileKey.GetName());
		dictionary.Remove(MacFileKey.GetName());
		dictionary.Remove(UnixFileKey.GetName());
		PdfDictionary files = (PdfDictionary)dictionary.Get(EmbeddedFileKey);
		VersionedName key;
		PdfValue file = FindEntry(files, out key);
		if (file != null)
		{
			// A sub-dictionary is rebuilt only when its stream sits under a key other than FileKey
			// or beside other entries. For example, an EF dictionary holding both UF and F has
			// count 2 and is rewritten to hold the stream under F alone. The RF check below works
			// the same way.
			if (key != FileKey || files.Count != 1)
			{
				SetFileEntry(EmbeddedFileKey, (DataNode2)file);
			}
		}
		files = (PdfDictionary)dictionary.Get(RelatedFilesKey);
		file = FindEntry(files, out key);
		if (file != null && (key != FileKey || files.Count != 1))
		{
			SetFileEntry(RelatedFilesKey, (DataNode2)file);
		}
	}

	public bool IsVolatile()
	{
		// Only the shared instance from BooleanValue.GetTrue counts as true, because the test
		// compares references.
		return object.ReferenceEquals(dictionary.Get(VolatileKey), BooleanValue.GetTrue());
	}

	public void SetVolatile(bool value)
	{
		// False stores null in place of the flag rather than a false value.
		dictionary.Set(VolatileKey, value ? BooleanValue.GetTrue() : null);
	}

	public EmbeddedFileSpec FileLocation
	{
		private set
		{
			// A non-null location puts its stream under EF, normalises the RF sub-dictionary the
			// same way SetFileName does, then types and registers this dictionary. Null removes
			// both EF and RF.
			if (value != null)
			{
				SetFileEntry(EmbeddedFileKey, value.GetNativeDictionary().Stream);
				PdfDictionary files = (PdfDictionary)dictionary.Get(RelatedFilesKey);
				VersionedName key;
				PdfValue file = FindEntry(files, out key);
				if (file != null && (key != FileKey || files.Count != 1))
				{
					SetFileEntry(RelatedFilesKey, (DataNode2)file);
				}
				EnsureRegistered();
			}
			else
			{
				dictionary.Remove(EmbeddedFileKey.GetName());
				dictionary.Remove(RelatedFilesKey.GetName());
			}
		}
	}

	public EmbeddedFileSpec ResetLocation()
	{
		EmbeddedFileSpec location = EmbeddedFileSpec.Create();
		FileLocation = location;
		return location;
	}

	public EmbeddedFileSpec SetLocationFromPath(string path)
	{
		EmbeddedFileSpec location = EmbeddedFileSpec.Open(path, out var uri);
		FileLocation = location;
		return location;
	}

	public EnumerableView<KeyValuePair<PdfString, EmbeddedFileSpec>> RelatedFiles
	{
		get
		{
			return relatedFileCollection ?? (relatedFileCollection = new RelatedFileCollection(this));
		}
	}

	public EmbeddedFileSpec AddRelatedFile(PdfString name)
	{
		// Null names are rejected. The insert goes through the RelatedFiles view, which throws
		// when the list is empty and no embedded file is attached yet.
		Guard2.NotNull(name, StringTable.GetString(-1061130951));
		EmbeddedFileSpec location = EmbeddedFileSpec.Create();
		RelatedFiles.Add(new KeyValuePair<PdfString, EmbeddedFileSpec>(name, location));
		return location;
	}

	public string Description
	{
		get
		{
			// The getter returns ToString of whatever value is stored under the description key.
			PdfValue description = dictionary.Get(DescriptionKey);
			if (description == null)
			{
				return null;
			}
			return description.ToString();
		}
		set
		{
			dictionary.Set(DescriptionKey, PdfString.CreateOrNull(value));
		}
	}

	public EmbeddedFileTree EmbeddedFiles()
	{
		return embeddedFileCollection ?? (embeddedFileCollection = new EmbeddedFileTree(dictionary));
	}

	public OutlineItem3 EmbeddedFileData
	{
		get
		{
			// Follows the owner document, its structure, the name under which the page list holds
			// this specification, and the outline item at that name's level. Any missing link, or
			// landing on the document root, gives null.
			PdfDocument document = OwnerDocument;
			if (document == null)
			{
				return null;
			}
			PdfPageLayout structure = document.Structure;
			if (structure == null)
			{
				return null;
			}
			PdfString name;
			if (!document.GetPageList().TryGetName(this, out name))
			{
				return null;
			}
			OutlineItem3 item = structure.GetRootItem().FindByLevel(EntryCollection.GetLevel(name));
			if (item == null || item.IsDocumentRoot())
			{
				return null;
			}
			return item;
		}
	}

	public PdfImage StreamData
	{
		set
		{
			// Only the image's underlying stream is stored, not the wrapper.
			dictionary.Set(ThumbnailKey, (value != null) ? value.GetNativeDictionary().Stream : null);
		}
	}

	public void SetRelationship(AfRelationshipValue value)
	{
		// Unspecified is written as null, whereas StoreRelationship below writes the code for any
		// value, Unspecified included.
		dictionary.Set(RelationshipKey, (value != AfRelationshipValue.Unspecified) ? EnumMapper.ToInvCode<AfRelationshipValue>(value) : null);
	}

	internal bool HasRelationship()
	{
		return dictionary.ContainsKey(RelationshipKey.GetName());
	}

	internal void StoreRelationship(AfRelationshipValue value)
	{
		dictionary.Set(RelationshipKey, EnumMapper.ToInvCode<AfRelationshipValue>(value));
	}

	public FileCollection CollectionInfo
	{
		private set
		{
			// Stores the editable version of the collection's dictionary rather than the
			// dictionary itself.
			dictionary.Set(CollectionKey, (value != null) ? value.GetNativeDictionary().GetEditableVersion(true) : null);
		}
	}

	public FileCollection CreateCollection(string path)
	{
		FileCollection collection = FileCollection.Create(path);
		CollectionInfo = collection;
		return collection;
	}

	public override string ToString()
	{
		return GetFileName() ?? base.ToString();
	}

	private static PdfValue FindEntry(PdfDictionary source, out VersionedName key)
	{
		// Returns the first value found in FileNameKeys order and reports its key. A null source,
		// or no match, gives both a null value and a null key.
		if (source == null)
		{
			key = null;
			return null;
		}
		for (int i = 0; i < FileNameKeys.Length; i++)
		{
			key = FileNameKeys[i];
			PdfValue value = source.Get(key);
			if (value != null)
			{
				return value;
			}
		}
		key = null;
		return null;
	}

	private void SetFileEntry(VersionedName key, DataNode2 file)
	{
		if (file == null)
		{
			dictionary.Remove(key.GetName());
		}
		// A missing sub-dictionary, or one that already has a parent object, is replaced by a new
		// one of capacity 1. An existing sub-dictionary has every file-name key stripped, so
		// afterwards the file sits only under FileKey.
		PdfDictionary files = (PdfDictionary)dictionary.Get(key);
		if (files == null || files.HasParentObject())
		{
			dictionary.Set(key, files = PdfDictionary.Create(1));
		}
		else
		{
			for (int i = 0; i < FileNameKeys.Length; i++)
			{
				files.Remove(FileNameKeys[i].GetName());
			}
		}
		// The editable version of the node is stored, not the node as passed.
		files.Set(FileKey, file.GetEditableVersion(true));
	}

	private void EnsureRegistered()
	{
		// Types the dictionary as a file specification, then gives it an owner: the parent source
		// registers it if there is one, otherwise it becomes a new indirect object. Nothing is
		// registered when it already has a parent object.
		if (GetObjectType() != PdfObjectType2.Filespec)
		{
			SetObjectType(PdfObjectType2.Filespec);
		}
		if (!dictionary.HasParentObject())
		{
			ObjectSource parent = (ObjectSource)dictionary.Parent;
			if (parent != null)
			{
				parent.RegisterObject(dictionary);
				return;
			}
			IndirectObject.Create((PdfValue)dictionary);
		}
	}

	private static VersionedName[] GetFileNameKeys()
	{
		// The Unicode and byte-string keys always lead and the host platform's key comes next; an
		// unrecognised host gets the Windows order.
		if (PlatformChecks.IsWindowsHost())
		{
			return new VersionedName[5] { UnicodeFileKey, FileKey, DosFileKey, MacFileKey, UnixFileKey };
		}
		if (PlatformChecks.IsLinuxHost())
		{
			return new VersionedName[5] { UnicodeFileKey, FileKey, UnixFileKey, DosFileKey, MacFileKey };
		}
		if (PlatformChecks.IsMacOSHost())
		{
			return new VersionedName[5] { UnicodeFileKey, FileKey, MacFileKey, DosFileKey, UnixFileKey };
		}
		return new VersionedName[5] { UnicodeFileKey, FileKey, DosFileKey, MacFileKey, UnixFileKey };
	}

	/// <summary>
	/// Exposes related files as a flat array that alternates name and stream parent object, two
	/// slots per pair. An array of 4 elements holds 2 pairs, and pair i lives at slots 2i and 2i+1.
	/// Every access rereads the array through the owner, so nothing is cached here.
	/// </summary>
	private sealed class RelatedFileCollection : EnumerableView<KeyValuePair<PdfString, EmbeddedFileSpec>>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly FileSpecification owner;

		internal RelatedFileCollection(FileSpecification owner)
			: base(null)
		{
			this.owner = owner;
		}

		/// <summary>
		/// The array sits in the RF sub-dictionary under the first file-name key present; the
		/// result is null when RF or that entry is absent.
		/// </summary>
		private PdfArray GetArray()
		{
			VersionedName key;
			return (PdfArray)FindEntry((PdfDictionary)owner.dictionary.Get(RelatedFilesKey), out key);
		}

		private PdfArray GetOrCreateArray()
		{
			PdfArray array = GetArray();
			if (array == null)
			{
				// A new array is stored through SetFileEntry, which creates the RF sub-dictionary
				// when needed.
				owner.SetFileEntry(RelatedFilesKey, array = PdfArray.Create(2));
			}
			return array;
		}

		internal override ObjectSource Source
		{
			get
			{
				return GetArray();
			}
		}

		[SpecialName]
		internal override PdfArray GetNativeArray()
		{
			return GetArray();
		}

		[SpecialName]
		internal override NodeFactory GetNodeFactory()
		{
			throw new NotSupportedException();
		}

		[SpecialName]
		internal override IGeometryHolder GetGeometryHolder()
		{
			throw new NotSupportedException();
		}

		[SpecialName]
		private protected override int GetDepthCore()
		{
			return GetArray()?.GetDepth() ?? 0;
		}

		[SpecialName]
		private protected override int GetCountCore()
		{
			return GetPairCount();
		}

		private int GetPairCount()
		{
			PdfArray array = GetArray();
			if (array == null)
			{
				return 0;
			}
			// Integer division, so an odd trailing element is not counted as a pair.
			return array.Count / 2;
		}

		private protected override KeyValuePair<PdfString, EmbeddedFileSpec> ConvertFromValue(PdfValue value)
		{
			throw new NotSupportedException();
		}

		private protected override PdfValue ConvertToValue(KeyValuePair<PdfString, EmbeddedFileSpec> item)
		{
			throw new NotSupportedException();
		}

		private protected override void SetItemCore(int index, KeyValuePair<PdfString, EmbeddedFileSpec> item)
		{
			if (item.Key == null || item.Value == null)
			{
				throw new ArgumentNullException(StringTable.GetString(-1061126281));
			}
			// The index counts pairs: index 1 writes the name at slot 2 and the stream parent at
			// slot 3.
			if (index < 0 || index >= GetPairCount())
			{
				throw new ArgumentOutOfRangeException(StringTable.GetString(-1061126326), index, RangeFormatter.Format(0, GetPairCount() - 1));
			}
			PdfArray array = GetArray();
			index *= 2;
			array[index] = item.Key;
			array[index + 1] = item.Value.GetNativeDictionary().Stream.GetParentObject();
		}

		private protected override void InsertItemCore(int index, KeyValuePair<PdfString, EmbeddedFileSpec> item)
		{
			if (item.Key == null || item.Value == null)
			{
				throw new ArgumentNullException(StringTable.GetString(-1061126307));
			}
			int count = GetPairCount();
			// The index may equal the count, which appends.
			if (index < 0 || index > count)
			{
				throw new ArgumentOutOfRangeException(StringTable.GetString(-1061126320), index, RangeFormatter.Format(0, GetPairCount()));
			}
			// The first related file needs an embedded file to be attached already; later inserts
			// skip this check.
			if (count == 0 && owner.dictionary.Get(EmbeddedFileKey) == null)
			{
				throw new InvalidOperationException(StringTable.GetString(-1061126361));
			}
			PdfArray array = GetOrCreateArray();
			index *= 2;
			array.Insert(index, item.Key);
			array.Insert(index + 1, item.Value.GetNativeDictionary().Stream.GetParentObject());
		}

		private protected override void RemoveItemCore(int index)
		{
			if (index < 0 || index >= GetPairCount())
			{
				throw new ArgumentOutOfRangeException(StringTable.GetString(-1061130069), index, RangeFormatter.Format(0, GetPairCount() - 1));
			}
			PdfArray array = GetArray();
			index *= 2;
			// The value slot is removed first so the key slot's index stays valid for the second
			// removal. An emptied array removes the whole RF entry.
			array.RemoveAt(index + 1);
			array.RemoveAt(index);
			if (array.Count == 0)
			{
				owner.dictionary.Remove(RelatedFilesKey.GetName());
			}
		}

		private protected override void ClearItemsCore()
		{
			// Drops the whole RF sub-dictionary, not only the array.
			owner.dictionary.Remove(RelatedFilesKey.GetName());
		}

		private protected override int IndexOfCore(KeyValuePair<PdfString, EmbeddedFileSpec> item)
		{
			base.IndexOfCore(item);
			for (int i = 0, count = GetPairCount(); i < count; i++)
			{
				KeyValuePair<PdfString, EmbeddedFileSpec> current = GetItemCore(i);
				// Names match by Equals but values only by reference, so a different
				// EmbeddedFileSpec instance is not found.
				if (current.Key.Equals((object)item.Key) && object.ReferenceEquals(current.Value, item.Value))
				{
					return i;
				}
			}
			return -1;
		}
	}
}
