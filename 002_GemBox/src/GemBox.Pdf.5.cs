/*
 * Exposes an owner's irq() dictionary as a name-keyed collection of wrappers, reading the live
 * dictionary on every call and attaching or detaching wrappers as entries are stored or removed.
 * InlineDataDecoder fetches data through HttpRequestHelper for two accepted URI schemes and throws
 * for any other. SoftMask reads and writes a mask dictionary's type, group, backdrop colour and
 * function entries through entry descriptors. ReadOnlyDictionaryWrapper forwards to a
 * LanguageTag-to-string dictionary, blocking writes when read-only and rejecting null values.
 * Fraction2 stores a numerator and denominator with special encodings for NaN and the infinities
 * and approximates doubles, while ContextualRule applies the first matching rule for a covered
 * glyph.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using GemBox.Collections;
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Functions;
using GemBox.Pdf.Objects;

internal sealed partial class AnnotationCollection2 : PdfCollection<KeyValuePair<PdfName, PdfObjectWrapper>>
{
	/// <summary>
	/// The collection keeps no entries of its own: every read and write goes to this owner's irq()
	/// dictionary.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal readonly FontObject owner;
	/// <summary>
	/// Maps a wrapper's indirect object to the wrapper; may be null, so removals use
	/// null-conditional calls, and Clear drops the whole map.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Dictionary<PdfIndirectObject, PdfObjectWrapper> cacheIndirectObjectToWrapper;

	/// <summary>
	/// Registers this collection as the State of the owner's dictionary, linking that dictionary
	/// back to it.
	/// </summary>
	internal AnnotationCollection2(FontObject container) : base(null)
	{
		owner = container;
		container.irq().State = this;
	}

	/// <summary>
	/// The getter unions the rectangles of all values; the setter gives every value the same
	/// rectangle.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public PdfRectangle Rectangles
	{
		get { return PdfRectangle.Union(this.Select(c => c.Value.Rectangle)); }
		set
		{
			using AnnotationEnumerator enumerator = GetAnnotationEnumerator();
			while (enumerator.MoveNext())
			{
				enumerator.Current.Value.Rectangle = value;
			}
		}
	}

	/// <summary>
	/// Fetched from the owner on each call rather than cached, so the collection follows whatever
	/// irq() returns at that moment.
	/// </summary>
	private PdfDictionary GetSourceDictionary()
	{
		return owner.irq();
	}

	internal override PdfBasicCollection Source
	{
		get { return GetSourceDictionary(); }
	}

	[SpecialName]
	internal override PdfDictionary AsDictionary()
	{
		return GetSourceDictionary();
	}

	/// <summary>
	/// Only the dictionary form exists, so array access throws and IsArray reports false.
	/// </summary>
	[SpecialName]
	internal override PdfArray AsArray()
	{
		throw new NotSupportedException();
	}

	[SpecialName]
	internal override bool IsArray()
	{
		return false;
	}

	[SpecialName]
	private protected override bool IsName()
	{
		return false;
	}

	[SpecialName]
	private protected override bool IsReference()
	{
		return false;
	}

	[SpecialName]
	private protected override object GetRawValue()
	{
		return null;
	}

	[SpecialName]
	private protected override int GetContainerRefCount()
	{
		return GetSourceDictionary().GetRefCount();
	}

	private int CountImp()
	{
		return GetSourceDictionary().Count;
	}

	[SpecialName]
	private protected override int GetEntryCount()
	{
		return CountImp();
	}

	/// <summary>
	/// Reading a missing name yields null instead of throwing; writing overwrites any existing
	/// entry and rejects a null value.
	/// </summary>
	[IndexerName("Item")]
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public PdfObjectWrapper this[PdfName name]
	{
		get
		{
			if (TryGetAnnotation(name, out PdfObjectWrapper value))
				return value;
			else
				return null;
		}
		[param: DisallowNull]
		set => SetValueImp(name, value, true);
	}

	public bool ContainsName(PdfName name)
	{
		return GetSourceDictionary().ContainsKey(name);
	}

	/// <summary>
	/// The stored object is converted through ToWrapper on each successful lookup.
	/// </summary>
	public bool TryGetAnnotation(PdfName name, [NotNullWhen(true)] out PdfObjectWrapper value)
	{
		if (GetSourceDictionary().TryGetValue(name, out var obj))
		{
			value = ToWrapper(obj);
			return true;
		}

		value = null;
		return false;
	}

	/// <summary>
	/// Entries are never parsed from or converted to single basic objects; pairs are built by the
	/// enumerator and stored by SetValueImp.
	/// </summary>
	private protected override KeyValuePair<PdfName, PdfObjectWrapper> ParseEntry(PdfBasicObject item)
	{
		throw new NotSupportedException();
	}

	private protected override PdfBasicObject ToBasicObject(KeyValuePair<PdfName, PdfObjectWrapper> item)
	{
		throw new NotSupportedException();
	}

	/// <summary>
	/// Dictionaries have no positions, so the index is found by walking the enumerator and
	/// counting, which costs time in proportion to the index; index 2 returns the third enumerated
	/// pair.
	/// </summary>
	private protected override KeyValuePair<PdfName, PdfObjectWrapper> GetEntryAt(int index)
	{
		if (index < 0 || index >= CountImp())
			throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898148768), index, FormatHelpers.FormatPairValues(0, CountImp() - 1));

		int i = 0;
		using AnnotationEnumerator enumerator = GetAnnotationEnumerator();
		while (enumerator.MoveNext())
		{
			if (i == index)
				return enumerator.Current;

			i++;
		}
		return default;
	}

	/// <summary>
	/// Stores the wrapper's indirect object under the key, replacing an existing entry when
	/// overwrite is set and adding otherwise, then attaches the wrapper to this collection.
	/// </summary>
	private void SetValueImp(PdfName key, PdfObjectWrapper value, bool overwrite)
	{
		Guard.ThrowIfNull(value, ResourceStrings.ResolveString(1898425893));

		// Passing null as the owner to check means ValidateOwner runs against no specific
		// collection before the indirect object is taken.
		PdfBasicObject obj = GetIndirectObject(value, null);

		if (overwrite)
			GetSourceDictionary()[key] = obj;
		else
			GetSourceDictionary().Add(key, obj);

		value.Attach(this);
	}

	/// <summary>
	/// Insertion at an arbitrary position has no meaning for a keyed dictionary.
	/// </summary>
	private protected override void InsertEntry(int index, KeyValuePair<PdfName, PdfObjectWrapper> item)
	{
		throw new NotSupportedException(ResourceStrings.ResolveString(1898148827));
	}

	public void AddEntry(PdfName key, PdfObjectWrapper value)
	{
		SetValueImp(key, value, false);
	}

	private protected override void AddPair(KeyValuePair<PdfName, PdfObjectWrapper> item)
	{
		SetValueImp(item.Key, item.Value, false);
	}

	/// <summary>
	/// Only appending at the end is accepted: with 3 entries, index 3 adds the pair and index 2
	/// throws.
	/// </summary>
	private protected override void AppendEntry(int index, KeyValuePair<PdfName, PdfObjectWrapper> item)
	{
		if (index != CountImp())
			throw new NotSupportedException();

		SetValueImp(item.Key, item.Value, false);
	}

	/// <summary>
	/// Removal undoes SetValueImp in three steps: detach the wrapper, drop the key, then drop the
	/// cache entry keyed by the wrapper's indirect object.
	/// </summary>
	private protected override void RemoveAt(int index)
	{
		KeyValuePair<PdfName, PdfObjectWrapper> item = this[index];

		item.Value.Detach(this);
		GetSourceDictionary().Remove(item.Key);
		cacheIndirectObjectToWrapper?.Remove(item.Value.GetDictionary().AsStream().GetIndirect());
	}

	/// <summary>
	/// Returns false and changes nothing when the name is absent.
	/// </summary>
	public bool RemoveName(PdfName key)
	{
		if (TryGetAnnotation(key, out PdfObjectWrapper value))
		{
			value.Detach(this);
			GetSourceDictionary().Remove(key);
			cacheIndirectObjectToWrapper?.Remove(value.GetDictionary().AsStream().GetIndirect());
			return true;
		}

		return false;
	}

	/// <summary>
	/// A pair is removed only when the stored wrapper is the very same instance as the given value,
	/// compared by reference.
	/// </summary>
	private protected override bool RemovePair(KeyValuePair<PdfName, PdfObjectWrapper> item)
	{
		if (item.Key != null && (object)this[item.Key] == item.Value &&
			GetSourceDictionary().ContainsKey(item.Key))
		{
			item.Value.Detach(this);
			GetSourceDictionary().Remove(item.Key);
			cacheIndirectObjectToWrapper?.Remove(item.Value.GetDictionary().AsStream().GetIndirect());
			return true;
		}

		return false;
	}

	/// <summary>
	/// Wrappers are detached while the entries can still be enumerated; clearing the dictionary
	/// first would leave them attached.
	/// </summary>
	private protected override void ClearEntries()
	{
		using (AnnotationEnumerator enumerator = GetAnnotationEnumerator())
		{
			while (enumerator.MoveNext())
			{
				enumerator.Current.Value.Detach(this);
			}
		}
		GetSourceDictionary().Clear();
		cacheIndirectObjectToWrapper = null;

		// After clearing, the owner's bqjn is replaced with a new catalog from
		// PdfCatalog.CreateNew(true).
		owner.bqjn = PdfCatalog.CreateNew(true);
	}

	/// <summary>
	/// Keys match with Equals and values by reference; returns -1 when no enumerated pair matches.
	/// </summary>
	private protected override int IndexOfPair(KeyValuePair<PdfName, PdfObjectWrapper> item)
	{
		int i = 0;
		using AnnotationEnumerator enumerator = GetAnnotationEnumerator();
		while (enumerator.MoveNext())
		{
			KeyValuePair<PdfName, PdfObjectWrapper> current = enumerator.Current;

			if (current.Key.Equals(item.Key) && (object)current.Value == item.Value)
				return i;

			i++;
		}

		return -1;
	}

	private protected override bool ContainsPair(KeyValuePair<PdfName, PdfObjectWrapper> item)
	{
		return item.Key != null && TryGetAnnotation(item.Key, out PdfObjectWrapper value) && (object)value == item.Value;
	}

	/// <summary>
	/// Copies pairs in enumeration order starting at index, after PdfCollection.boxb is called with
	/// the array, index and count.
	/// </summary>
	private protected override void CopyEntriesTo(KeyValuePair<PdfName, PdfObjectWrapper>[] array, int index)
	{
		PdfCollection.boxb(array, index, CountImp());

		using AnnotationEnumerator enumerator = GetAnnotationEnumerator();
		while (enumerator.MoveNext())
		{
			KeyValuePair<PdfName, PdfObjectWrapper> item = enumerator.Current;
			array[index++] = item;
		}
	}

	public AnnotationEnumerator GetAnnotationEnumerator()
	{
		return new AnnotationEnumerator(this);
	}

	private protected override IEnumerator<KeyValuePair<PdfName, PdfObjectWrapper>> GetEnumeratorObject()
	{
		return GetAnnotationEnumerator();
	}

	/// <summary>
	/// Returns the indirect object of the wrapper's stream, which is what the dictionary stores for
	/// each entry.
	/// </summary>
	private PdfBasicObject GetIndirectObject(PdfObjectWrapper wrapper, AnnotationCollection2 tempOwner)
	{
		wrapper.ValidateOwner(tempOwner);
		return wrapper.GetDictionary().AsStream().GetIndirect();
	}

	/// <summary>
	/// Gives each wrapper whose name appears in the owner's bqqj table the byte index of that name,
	/// then marks wrappers left at int.MinValue with -1.
	/// </summary>
	internal void AssignIndices()
	{
		SampledCurve3 range = owner.adwe();
		EncodingMap namesByIndex = owner.bqqj;

		byte endIdx = range.GetMaxIndex();

		// The loop has no condition and breaks after the body when j reaches the maximum: with a
		// maximum of 255, a j <= endIdx test would wrap the byte to 0 and never end.
		for (byte j = range.GetMinIndex(); ; ++j)
		{
			PdfName name = namesByIndex[j];

			// Slots without a name, or whose name has no entry in this collection, are skipped.
			if (name != null && TryGetAnnotation(name, out PdfObjectWrapper value))
				value.objectNumber = j;

			if (j == endIdx)
				break;
		}

		using AnnotationEnumerator enumerator = GetAnnotationEnumerator();
		// Wrappers still at int.MinValue received no index in the first loop.
		while (enumerator.MoveNext())
		{
			KeyValuePair<PdfName, PdfObjectWrapper> current = enumerator.Current;
			if (current.Value.objectNumber == int.MinValue)
				current.Value.objectNumber = -1;
		}
	}

	public partial struct AnnotationEnumerator : IEnumerator<KeyValuePair<PdfName, PdfObjectWrapper>>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly AnnotationCollection2 source;

		/// <summary>
		/// Takes the source dictionary's enumerator at creation, so enumeration follows that
		/// dictionary's order.
		/// </summary>
		internal AnnotationEnumerator(AnnotationCollection2 collection)
		{
			source = collection;
			enumerator = collection.GetSourceDictionary().GetEnumerator();
		}

		/// <summary>
		/// Each read builds a new pair and calls ToWrapper again for the value.
		/// </summary>
		public KeyValuePair<PdfName, PdfObjectWrapper> Current
		{
			get
			{
				PdfDictionaryEntry kvp = enumerator.Current;
				return new KeyValuePair<PdfName, PdfObjectWrapper>(kvp.Key, source.ToWrapper(kvp.Value));
			}
		}

		public bool MoveNext()
		{
			return enumerator.MoveNext();
		}

		/// <summary>
		/// Holds nothing to release, so the using blocks above cost nothing.
		/// </summary>
		public void Dispose()
		{
		}

		object IEnumerator.Current
		{
			get { return Current; }
		}

		/// <summary>
		/// Delegates to bopz on the inner dictionary enumerator.
		/// </summary>
		void IEnumerator.Reset()
		{
			this.enumerator.bopz();
		}
	}
}

/// <summary>
/// Has a single shared instance; the private constructor stops other instances from being created.
/// </summary>
internal sealed class InlineDataDecoder : IFontDataLoader
{
	private InlineDataDecoder()
	{
	}

	public static readonly InlineDataDecoder Instance = new InlineDataDecoder();

	/// <summary>
	/// Only two URI schemes are accepted, and the scheme is compared with the string == operator,
	/// so the match is exact and case-sensitive.
	/// </summary>
	public byte[] LoadFontData(string uri)
	{
		string scheme = HttpRequestHelper.GetUriScheme(uri);

		if (scheme == ResourceStrings.ResolveString(1898324620) || scheme == ResourceStrings.ResolveString(1898324615))
			return HttpRequestHelper.SendHttpRequest(uri, ResourceStrings.ResolveString(1898324879), null, null, null, null, null, null, null, null, true);

		// Any other scheme throws, with the scheme and the URI formatted into the message.
		throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898324865), scheme, uri));
	}
}

internal sealed partial class SoftMask : PdfObject
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfBasicObject firstKey;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfBasicObject secondKey;
	/// <summary>
	/// The only two type values the type entry may hold; passed to both the flag getter and setter.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfObjectType[] subtypes;
	/// <summary>
	/// Each descriptor names an entry and its allowed kinds: the group must be a stream and is
	/// required, the backdrop is an optional array, and the function may be a name, dictionary or
	/// stream.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor groupEntry;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor backdropColorEntry;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor functionEntry;
	/// <summary>
	/// Registering the factory lets dictionaries be wrapped as SoftMask through PdfBasicCollection.
	/// </summary>
	static SoftMask()
	{
		firstKey = PdfName.bosv(ResourceStrings.ResolveString(1898334462));
		secondKey = PdfName.bosv(ResourceStrings.ResolveString(1898210565));
		subtypes = new PdfObjectType[] { PdfObjectType.Alpha, PdfObjectType.Luminosity };
		groupEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898417153), PdfObjectType2.Stream, 355, PdfVersion.PDF_1_0, PdfRequirement.Required, default(PdfRequirement?));
		backdropColorEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898153018), PdfObjectType2.Array, 355, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));
		functionEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898137816), PdfObjectType2.Name | PdfObjectType2.Dictionary | PdfObjectType2.Stream, 355, PdfVersion.PDF_1_0, PdfRequirement.Optional, default(PdfRequirement?));

		PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<SoftMask>(dictionary => new SoftMask(dictionary)));
	}

	/// <summary>
	/// Sets the type before the group, so a new mask has both entries filled in as soon as it is
	/// constructed.
	/// </summary>
	public SoftMask(PdfForm form, bool isLuminosity) : this(PdfDictionary.CreateIndirect(2))
	{
		SetFlags(isLuminosity ? PdfObjectType.Luminosity : PdfObjectType.Alpha);

		SetGroup(form);
	}

	/// <summary>
	/// Stores this object as the dictionary's State, linking the dictionary back to its wrapper.
	/// </summary>
	private SoftMask(PdfDictionary pdfDictionary)
	{
		dictionary = pdfDictionary;
		dictionary.State = this;
	}

	internal override PdfBasicCollection Source
	{
		get { return dictionary; }
	}

	[SpecialName]
	internal override PdfDictionary GetDictionary()
	{
		return dictionary;
	}

	[SpecialName]
	internal override PdfObjectType GetFlags()
	{
		return PdfObjectExtensions.GetOptionalFlagValue(this, true, true, subtypes);
	}

	[SpecialName]
	internal override void SetFlags(PdfObjectType type)
	{
		PdfObjectExtensions.SetOptionalFlagValue(this, type, true, true, subtypes);
	}

	/// <summary>
	/// Any type value other than Luminosity, Alpha included, reports false.
	/// </summary>
	public bool IsLuminosity()
	{
		return GetFlags() == PdfObjectType.Luminosity;
	}

	internal void SetLuminosity(bool isLuminosity)
	{
		SetFlags(isLuminosity ? PdfObjectType.Luminosity : PdfObjectType.Alpha);
	}

	public void SetGroup(PdfForm form)
	{
		dictionary.SetEntry(groupEntry, form.GetDictionary().AsStream());
	}

	/// <summary>
	/// The backdrop array is read the same way for both types, but only a luminosity mask reads it
	/// against a colour space.
	/// </summary>
	public PdfColor GetBackdropColor()
	{
		PdfArray pdfArrayData = (PdfArray)dictionary.GetEntry(backdropColorEntry);

		if (IsLuminosity())
		{
			// The colour space is taken from the group's ColorOptions; the cast throws
			// InvalidCastException if the group is of another type.
			PdfColorSpace pdfColorSpace = ((ColorOptions)GetGroup().GetGroup()).bqrh;
			// When FromPdfArray yields null, the value returned by the colour space's
			// __n067e06c857f2a657f57ff4ac method is used.
			return new PdfColor(pdfColorSpace, ColorValue4.FromPdfArray(pdfArrayData) ?? pdfColorSpace.__n067e06c857f2a657f57ff4ac());
		}
		else
		{
			// For alpha masks a null result from blli becomes the default PdfColor.
			return PdfColor.blli(pdfArrayData).GetValueOrDefault();
		}
	}

	/// <summary>
	/// Pattern colours clear the backdrop entry instead of storing an array.
	/// </summary>
	public void SetBackdropColor(PdfColor value)
	{
		ColorValue4 a = value.blle();
		dictionary.SetEntry(backdropColorEntry, a.IsPatternColor() ? null : a.ToPdfArray());
	}

	/// <summary>
	/// A name entry and a missing or unrecognised entry both yield null; only dictionary and stream
	/// entries become functions.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public PdfFunction Function
	{
		get
		{
			PdfBasicObject backingObj = FunctionObject;
			if (backingObj is PdfName)
			{
				return null;
			}
			else if (backingObj is PdfDictionary dict)
			{
				return PdfFunction.CreateFunction(dict);
			}
			else if (backingObj is PdfStream stream)
			{
				return PdfFunction.CreateFunction(stream);
			}

			return null;
		}
		// Null clears the entry; otherwise the writable container of the function's dictionary is
		// stored.
		set => dictionary.SetEntry(functionEntry, value != null ? value.GetDictionary().GetContainer().GetWritable(false) : null);
	}

	/// <summary>
	/// Raw access to the function entry; the setter stores the value's resolved container, and null
	/// clears the entry.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal PdfBasicObject FunctionObject
	{
		get => dictionary.GetEntry(functionEntry);
		set => dictionary.SetEntry(functionEntry, value?.ResolveContainer());
	}
}

/// <summary>
/// Forwards all reads to the wrapped dictionary; when read-only, Add, Clear and the indexer setter
/// throw NotSupportedException, while both Remove overloads return false. Null values are rejected
/// with ArgumentNullException.
/// </summary>
[DebuggerTypeProxy(typeof(DictionaryDebugView<LanguageTag, string>))]
internal sealed class ReadOnlyDictionaryWrapper : IDictionary<LanguageTag, string>, IDictionary
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IDictionary<LanguageTag, string> dictionary;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool readOnly;

	internal ReadOnlyDictionaryWrapper(IDictionary<LanguageTag, string> source, bool isReadOnly)
	{
		dictionary = source;
		readOnly = isReadOnly;
	}

	public bool IsReadOnly
	{
		get { return readOnly; }
	}

	public int Count
	{
		get { return dictionary.Count; }
	}

	public ICollection<LanguageTag> Keys
	{
		get { return dictionary.Keys; }
	}

	public ICollection<string> Values
	{
		get { return dictionary.Values; }
	}

	/// <summary>
	/// The read-only check runs before the null check, so a read-only wrapper throws
	/// NotSupportedException even for a null value.
	/// </summary>
	public string this[LanguageTag key]
	{
		get => dictionary[key];
		set
		{
			ThrowIfReadOnly();

			dictionary[key] = EnsureValueNotNull(value);
		}
	}

	public bool TryGetValue(LanguageTag key, out string value)
	{
		return dictionary.TryGetValue(key, out value);
	}

	public bool ContainsKey(LanguageTag key)
	{
		return dictionary.ContainsKey(key);
	}

	public bool Contains(KeyValuePair<LanguageTag, string> item)
	{
		return dictionary.Contains(item);
	}

	public void Add(LanguageTag key, string value)
	{
		ThrowIfReadOnly();

		dictionary.Add(key, EnsureValueNotNull(value));
	}

	public void Add(KeyValuePair<LanguageTag, string> item)
	{
		Add(item.Key, item.Value);
	}

	/// <summary>
	/// In read-only mode this returns false without touching the dictionary, unlike Add and Clear,
	/// which throw.
	/// </summary>
	public bool Remove(LanguageTag key)
	{
		return !IsReadOnly && dictionary.Remove(key);
	}

	public bool Remove(KeyValuePair<LanguageTag, string> item)
	{
		return !IsReadOnly && ((ICollection<KeyValuePair<LanguageTag, string>>)dictionary).Remove(item);
	}

	public void Clear()
	{
		ThrowIfReadOnly();
		dictionary.Clear();
	}

	/// <summary>
	/// Copying and enumeration do not modify the dictionary, so they work in read-only mode too.
	/// </summary>
	public void CopyTo(KeyValuePair<LanguageTag, string>[] array, int arrayIndex)
	{
		dictionary.CopyTo(array, arrayIndex);
	}

	public IEnumerator<KeyValuePair<LanguageTag, string>> GetEnumerator()
	{
		return dictionary.GetEnumerator();
	}

	private void ThrowIfReadOnly()
	{
		if (IsReadOnly)
			throw new NotSupportedException(ResourceStrings.ResolveString(1898192675));
	}

	private static string EnsureValueNotNull(string value)
	{
		return value ?? throw new ArgumentNullException(ResourceStrings.ResolveString(1898197780));
	}

	object ICollection.SyncRoot
	{
		get { return null; }
	}
	bool ICollection.IsSynchronized
	{
		get { return false; }
	}
	/// <summary>
	/// Reports fixed size exactly when the wrapper is read-only.
	/// </summary>
	bool IDictionary.IsFixedSize
	{
		get { return IsReadOnly; }
	}
	ICollection IDictionary.Keys
	{
		get { return ((IDictionary)dictionary).Keys; }
	}
	ICollection IDictionary.Values
	{
		get { return ((IDictionary)dictionary).Values; }
	}
	/// <summary>
	/// Reading with a key that is not a LanguageTag yields null; writing casts the key and value,
	/// so wrong types throw InvalidCastException.
	/// </summary>
	object IDictionary.this[object key]
	{
		get => (key is LanguageTag name) ? this[name] : null;
		set => this[(LanguageTag)key] = (string)value;
	}
	bool IDictionary.Contains(object key)
	{
		return (key is LanguageTag name) && ContainsKey(name);
	}
	void IDictionary.Add(object key, object value)
	{
		Add((LanguageTag)key, (string)value);
	}
	void IDictionary.Remove(object key)
	{
		Remove((LanguageTag)key);
	}
	void ICollection.CopyTo(Array array, int arrayIndex)
	{
		((IDictionary)dictionary).CopyTo(array, arrayIndex);
	}
	IDictionaryEnumerator IDictionary.GetEnumerator()
	{
		return ((IDictionary)dictionary).GetEnumerator();
	}
	IEnumerator IEnumerable.GetEnumerator()
	{
		return ((IEnumerable)dictionary).GetEnumerator();
	}
}

/// <summary>
/// 0/0 means NaN, 1/0 positive infinity, -1/0 negative infinity and 0/1 zero. The constructor does
/// not normalise, so 2/4 and 1/2 are unequal until Reduce is called.
/// </summary>
internal readonly struct Fraction2 : IEquatable<Fraction2>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly long n_numerator;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly long n_denominator;

	public Fraction2(long numerator, long denominator)
	{
		this.n_numerator = numerator;
		this.n_denominator = denominator;
	}

	public long GetNumerator()
	{
		return this.n_numerator;
	}

	public long GetDenominator()
	{
		return this.n_denominator;
	}

	public bool IsNaN()
	{
		return GetDenominator() == 0 && GetNumerator() == 0;
	}

	public bool IsInteger()
	{
		return GetDenominator() == 1;
	}

	public bool IsNegativeInfinity()
	{
		return GetDenominator() == 0 && GetNumerator() == -1;
	}

	public bool IsPositiveInfinity()
	{
		return GetDenominator() == 0 && GetNumerator() == 1;
	}

	public bool IsZero()
	{
		return GetDenominator() == 1 && GetNumerator() == 0;
	}

	/// <summary>
	/// Compares the stored fields only, so equal values in different forms, such as 2/4 and 1/2,
	/// are not equal.
	/// </summary>
	public bool Equals(Fraction2 other)
	{
		return GetNumerator() == other.GetNumerator() && GetDenominator() == other.GetDenominator();
	}

	/// <summary>
	/// Mixes the numerator times 397 with the denominator by XOR, then hashes the resulting long.
	/// </summary>
	public override int GetHashCode() 
	{
		return (GetNumerator() * 397 ^ GetDenominator()).GetHashCode(); 	
	}

	public override string ToString()
	{
		return Format(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Special values are checked first, then integers print only the numerator; anything else
	/// prints as numerator, slash, denominator, as in 3/4, with each number formatted by
	/// formatProvider.
	/// </summary>
	public string Format(IFormatProvider formatProvider)
	{
		if (IsNaN())
			return ResourceStrings.ResolveString(1898413106);
		else if (IsPositiveInfinity())
			return ResourceStrings.ResolveString(1898413146);
		else if (IsNegativeInfinity())
			return ResourceStrings.ResolveString(1898413181);
		else if (IsZero())
			return ResourceStrings.ResolveString(1898413152);
		else if (IsInteger())
			return GetNumerator().ToString(formatProvider);
		else
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(GetNumerator().ToString(formatProvider));
			sb.Append('/');
			sb.Append(GetDenominator().ToString(formatProvider));
			return sb.ToString();
		}
	}

	/// <summary>
	/// Searches upward from 1/1, raising the numerator while the fraction is too small and raising
	/// the denominator when it is too large. For 0.75: 1/1, 1/2, 2/2, 2/3, 3/3, 3/4, which matches.
	/// </summary>
	public static Fraction2 FromDouble(double value, bool isMoreAccurate)
	{
		if (double.IsNaN(value))
			return new Fraction2(0, 0);
		else if (double.IsPositiveInfinity(value))
			return new Fraction2(1, 0);
		else if (double.IsNegativeInfinity(value))
			return new Fraction2(-1, 0);

		long numerator = 1;
		long denominator = 1;

		double absValue = Math.Abs(value);
		double difference = (double)numerator / denominator;
		// Without the more accurate option, stops once within one millionth; with it, the
		// tolerance is double.Epsilon.
		double tolerance = isMoreAccurate ? double.Epsilon : 0.000001d;

		while (Math.Abs(difference - absValue) > tolerance)
		{
			if (difference < absValue)
			{
				numerator++;
			}
			else
			{
				// Restarting the numerator at the truncated product of the value and the new
				// denominator skips fractions already known to be too small.
				denominator++;
				numerator = (int)(absValue * denominator);
			}

			difference = (double)numerator / denominator;
		}

		// The search runs on the absolute value, so the sign is applied afterwards to the
		// numerator only.
		if (value < 0)
			numerator *= -1;

		return new Fraction2(numerator, denominator).Reduce();
	}

	/// <summary>
	/// Euclid's algorithm by recursion: gcd(6, 4) goes to (4, 2), then (2, 0), giving 2.
	/// </summary>
	private static long GreatestCommonDivisor(long a, long b)
	{
		return b != 0 ? GreatestCommonDivisor(b, a % b) : a;
	}

	/// <summary>
	/// Special values, integers and zero come back unchanged.
	/// </summary>
	public Fraction2 Reduce()
	{
		if (IsNaN() || IsNegativeInfinity() || IsPositiveInfinity() || IsInteger() || IsZero())
			return this;

		// A numerator of zero with a denominator other than one returns 0/1, which IsZero reports
		// as zero.
		if (GetNumerator() == 0)
			return new Fraction2(0, 1);

		// Equal parts, as in 5/5, reduce directly to 1/1.
		if (GetNumerator() == GetDenominator())
			return new Fraction2(1, 1);

		// Absolute values keep the divisor positive, so the signs stay where they were: -6/4
		// reduces to -3/2.
		long gcd = GreatestCommonDivisor(Math.Abs(GetNumerator()), Math.Abs(GetDenominator()));
		if (gcd > 1)
			return new Fraction2(GetNumerator() / gcd, GetDenominator() / gcd);

		return this;
	}
}

/// <summary>
/// Holds a coverage table and one rule set per covered entry, both read by CMapParser.nwf in
/// Create.
/// </summary>
internal sealed class ContextualRule : ProcessorBase
{
	private readonly CharacterMapBase coverage;
	private readonly buc[] ruleSets;

	private ContextualRule(CharacterMapBase coverage, buc[] ruleSets, ParseContext2 context) : base(context)
	{
		this.coverage = coverage;
		this.ruleSets = ruleSets;
	}

	public static ContextualRule Create(ByteReader reader, long offset, ParseContext2 context)
	{
		CharacterMapBase coverage;
		buc[] ruleSets = CMapParser.nwf(reader, offset, out coverage);
		return new ContextualRule(coverage, ruleSets, context);
	}

	/// <summary>
	/// Returns false when the glyph id at index is 0, when the glyph is not in the coverage table,
	/// or when there are no rule sets. Otherwise it applies the lookups of the first rule in the
	/// glyph's rule set that matches and returns their result.
	/// </summary>
	public override bool TryApply(ShapingContext context, ByteSource source, GlyphRun3 glyphs, FourCharCode tag, int index, int count)
	{
		ushort glyphId = glyphs[index].acyg();
		if (glyphId == 0)
			return false;

		// A negative coverage index means the glyph is not covered.
		int coverageIndex = coverage.__n57a21857d151de08f85a09ce(glyphId);
		if (coverageIndex <= -1)
			return false;

		if (ruleSets == null || ruleSets.Length == 0)
			return false;

		MarkContext markContext = new MarkContext(context, glyphs, index, GetOwner());
		// The coverage index selects the rule set directly, so coverage entries and rule sets must
		// line up position for position.
		foreach (fku rule in ruleSets[coverageIndex].aasd())
		{
			if (GlyphHelpers.MatchRuleSet(markContext, rule))
				return GlyphHelpers.ApplyLookups(context, source, tag, GetOwner(), rule.ayga(), glyphs, index, count);
		}

		return false;
	}
}
