/*
 * Holds four unrelated internal types. PagedDictionary maps integer keys 0–65535 to non-null
 * StoredValue objects, using the key's high byte to pick one of 256 lazily created pages and its
 * low byte to pick a slot. RecordEntry reads and writes a title, description, revision and flags
 * in one fixed order, and copies them in Clone. RangeCharMap turns a 16-bit code into an index
 * through a list of contiguous ranges read from a stream. SvgWriter renders a document to a
 * picture and redraws it, scaled, onto an SVG canvas writing to the output stream.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using SkiaSharp;

/// <summary>
/// A null slot means "no entry", so null values can never be stored. For example, key 513 (0x0201)
/// lives on page 2, slot 1.
/// </summary>
[System.Diagnostics.DebuggerTypeProxy(typeof(GemBox.Collections.DictionaryDebugView<int, StoredValue>))]
internal sealed class PagedDictionary : System.Collections.Generic.IDictionary<System.Int32, StoredValue>, System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<System.Int32, StoredValue>>, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Int32, StoredValue>>, System.Collections.IEnumerable, System.Collections.IDictionary, System.Collections.ICollection
{
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	internal static readonly PagedDictionary Empty;
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Int32 count;
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Boolean isReadOnly;
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly StoredValue[][] pages = new StoredValue[256][];
	internal PagedDictionary()
	{
	}
	static PagedDictionary()
	{
		PagedDictionary empty = new PagedDictionary();
		empty.SetReadOnly(true);
		Empty = empty;
	}
	public Boolean IsReadOnly
	{
		get
		{
			return isReadOnly;
		}
	}
	internal void SetReadOnly(Boolean value)
	{
		isReadOnly = value;
	}
	public Int32 Count
	{
		get
		{
			return count;
		}
	}
	public System.Collections.Generic.ICollection<System.Int32> Keys
	{
		get
		{
			return GetKeys();
		}
	}
	public System.Collections.Generic.ICollection<StoredValue> Values
	{
		get
		{
			return GetValues();
		}
	}
	/// <summary>
	/// The getter returns null for a missing or out-of-range key instead of throwing; the setter
	/// overwrites an existing entry.
	/// </summary>
	public StoredValue this[System.Int32 key]
	{
		get
		{
			StoredValue value;
			value = GetValueOrNull(key);
			return value;
		}
		set
		{
			SetValue(key, value, false);
		}
	}
	public Boolean TryGetValue(System.Int32 key, out StoredValue value)
	{
		Boolean result;
		value = GetValueOrNull(key);
		result = value != null;
		return result;
	}
	public Boolean ContainsKey(System.Int32 key)
	{
		Boolean result;
		result = GetValueOrNull(key) != null;
		return result;
	}
	public Boolean Contains(System.Collections.Generic.KeyValuePair<System.Int32, StoredValue> item)
	{
		Boolean result;
		// A null item value always gives false; otherwise the stored value's presence and equality
		// are decided by item.Value.Equals.
		result = item.Value != null && item.Value.Equals(GetValueOrNull(item.Key));
		return result;
	}
	public void Add(System.Int32 key, StoredValue value)
	{
		SetValue(key, value, true);
	}
	public void Add(System.Collections.Generic.KeyValuePair<System.Int32, StoredValue> item)
	{
		SetValue(item.Key, item.Value, true);
	}
	public Boolean Remove(System.Int32 key)
	{
		Boolean result;
		// Passing null as the value makes RemoveValue remove the key whatever is stored there.
		result = RemoveValue(key, null);
		return result;
	}
	public Boolean Remove(System.Collections.Generic.KeyValuePair<System.Int32, StoredValue> item)
	{
		Boolean result;
		result = RemoveValue(item.Key, item.Value);
		return result;
	}
	public void Clear()
	{
		if (IsReadOnly == true)
		{
			throw new System.NotSupportedException(StringTable.bvwc(-1061019092));
		}
		// Drops whole pages, not just slots, so later writes allocate fresh pages.
		System.Array.Clear(this.pages, 0, this.pages.Length);
		count = 0;
	}
	public void CopyTo(System.Collections.Generic.KeyValuePair<System.Int32, StoredValue>[] array, System.Int32 arrayIndex)
	{
		Guard2.NotNull(array, StringTable.bvwc(-1060892501));
		if (arrayIndex < 0)
		{
			throw new System.ArgumentOutOfRangeException(StringTable.bvwc(-1061017992));
		}
		// Requires room for all count entries starting at arrayIndex; with count 3 and an array of
		// length 5, only indices 0 to 2 are accepted.
		if (arrayIndex >= array.Length || arrayIndex + count > array.Length)
		{
			throw new System.ArgumentException();
		}
		foreach (System.Collections.Generic.KeyValuePair<System.Int32, StoredValue> item in (System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Int32, StoredValue>>)this)
		{
			array[arrayIndex++] = item;
		}
	}
	/// <summary>
	/// Walks pages then slots, so pairs come out in ascending key order; the key is rebuilt as page
	/// &lt;&lt; 8 | slot, e.g. page 2, slot 1 gives 513.
	/// </summary>
	public System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<System.Int32, StoredValue>> GetEnumerator()
	{
		for (Int32 index1 = 0; index1 < pages.Length; index1++)
		{
			StoredValue[] values = pages[index1];
			if (values != null)
			{
				for (Int32 index2 = 0; index2 < values.Length; index2++)
				{
					StoredValue value = values[index2];
					if (value != null)
					{
						yield return new System.Collections.Generic.KeyValuePair<System.Int32, StoredValue>(index1 << 8 | index2, value);
					}
				}
			}
		}
	}
	/// <summary>
	/// The clone starts writable whatever this instance's read-only state is, and each value goes
	/// through its alev call before being added.
	/// </summary>
	internal PagedDictionary Clone()
	{
		PagedDictionary clone;
		clone = new PagedDictionary();
		foreach (System.Collections.Generic.KeyValuePair<System.Int32, StoredValue> item in (System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Int32, StoredValue>>)this)
		{
			clone.Add(item.Key, item.Value.alev());
		}
		return clone;
	}
	private StoredValue GetValueOrNull(System.Int32 key)
	{
		StoredValue value;
		value = null;
		// Out-of-range keys are treated as absent rather than raising an error.
		if (key >= 0 && key <= 65535)
		{
			StoredValue[] values = pages[key >> 8];
			if (values != null)
			{
				value = values[key & 255];
			}
		}
		return value;
	}
	/// <summary>
	/// addOnly separates Add, which throws on an existing key, from the indexer setter, which
	/// overwrites it. Checks run in order: read-only, key range, page allocation, duplicate, then
	/// null value. A null value therefore throws only after its page may already have been
	/// allocated.
	/// </summary>
	private void SetValue(System.Int32 key, StoredValue value, Boolean addOnly)
	{
		StoredValue[] values;
		Int32 index;
		if (IsReadOnly == true)
		{
			throw new System.NotSupportedException(StringTable.bvwc(-1061019092));
		}
		if (key < 0 || key > 65535)
		{
			// The range is 0–65535 because the key must split into two byte-sized indices.
			throw new System.ArgumentOutOfRangeException(StringTable.bvwc(-1061017997), key, Messages.FormatNumber(key));
		}
		Int32 index2 = key >> 8;
		values = pages[index2];
		if (values == null)
		{
			pages[index2] = values = new StoredValue[256];
		}
		index = key & 255;
		// Overwriting an occupied slot leaves count unchanged, since the entry already counted.
		if (values[index] != null)
		{
			if (addOnly == true)
			{
				throw new System.ArgumentException(RangeFormatter.bqky(key));
			}
		}
		else if (value != null)
		{
			count++;
		}
		// Count is only incremented for a non-null value in an empty slot, so a rejected null
		// leaves count equal to the number of stored entries.
		values[index] = value ?? throw new System.ArgumentNullException(StringTable.bvwc(-1061018042));
	}
	/// <summary>
	/// Returns true only when a stored entry was cleared. A non-null value restricts removal to a
	/// stored value that Equals it.
	/// </summary>
	private Boolean RemoveValue(System.Int32 key, StoredValue value)
	{
		Boolean result;
		if (IsReadOnly == true)
		{
			throw new System.NotSupportedException(StringTable.bvwc(-1061019092));
		}
		if (key >= 0 && key <= 65535)
		{
			StoredValue[] values = pages[key >> 8];
			if (values != null)
			{
				Int32 index = key & 255;
				StoredValue atIndex = values[index];
				if (atIndex != null)
				{
					// With a value given, a key holding something unequal is left untouched and
					// false is returned.
					if (value == null || atIndex.Equals(value))
					{
						values[index] = null;
						count--;
						result = true;
						return result;
					}
				}
			}
		}
		result = false;
		return result;
	}
	private System.Int32[] GetKeys()
	{
		System.Int32[] keys;
		// Sized from Count, so this relies on count matching the non-null slots; the result is a
		// snapshot array in ascending key order.
		keys = new System.Int32[Count];
		Int32 index = 0;
		foreach (System.Collections.Generic.KeyValuePair<System.Int32, StoredValue> item in (System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Int32, StoredValue>>)this)
		{
			keys[index++] = item.Key;
		}
		return keys;
	}
	private StoredValue[] GetValues()
	{
		StoredValue[] values;
		values = new StoredValue[Count];
		Int32 index = 0;
		foreach (System.Collections.Generic.KeyValuePair<System.Int32, StoredValue> item in (System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Int32, StoredValue>>)this)
		{
			values[index++] = item.Value;
		}
		return values;
	}
	/// <summary>
	/// Returns null rather than a lock object, and IsSynchronized reports false.
	/// </summary>
	Object System.Collections.ICollection.SyncRoot
	{
		get
		{
			return null;
		}
	}
	Boolean System.Collections.ICollection.IsSynchronized
	{
		get
		{
			return false;
		}
	}
	/// <summary>
	/// A read-only dictionary reports a fixed size; a writable one grows as keys are added.
	/// </summary>
	Boolean System.Collections.IDictionary.IsFixedSize
	{
		get
		{
			return IsReadOnly;
		}
	}
	System.Collections.ICollection System.Collections.IDictionary.Keys
	{
		get
		{
			return GetKeys();
		}
	}
	System.Collections.ICollection System.Collections.IDictionary.Values
	{
		get
		{
			return GetValues();
		}
	}
	/// <summary>
	/// A non-Int32 key reads as null, but the setter casts directly and throws on a key or value of
	/// the wrong type.
	/// </summary>
	Object System.Collections.IDictionary.this[Object key]
	{
		get
		{
			System.Int32 index;
			if (key is System.Int32 intKey == true)
			{
				index = intKey;
			}
			else
			{
				return null;
			}
			return this[index];
		}
		set
		{
			this[(System.Int32)key] = (StoredValue)value;
		}
	}
	Boolean System.Collections.IDictionary.Contains(Object key)
	{
		System.Int32 index;
		// A key that is not a boxed Int32 is reported as absent rather than rejected.
		if (key is System.Int32 intKey == true)
		{
			index = intKey;
		}
		else
		{
			return false;
		}
		return ContainsKey(index);
	}
	void System.Collections.IDictionary.Add(Object key, Object value)
	{
		Add((System.Int32)key, (StoredValue)value);
	}
	void System.Collections.IDictionary.Remove(Object key)
	{
		Remove((System.Int32)key);
	}
	/// <summary>
	/// Stores boxed KeyValuePair items, not DictionaryEntry, so the target array's element type
	/// must accept them.
	/// </summary>
	void System.Collections.ICollection.CopyTo(System.Array array, System.Int32 index)
	{
		Guard2.NotNull(array, StringTable.bvwc(-1060892501));
		if (index < 0)
		{
			throw new System.ArgumentOutOfRangeException(StringTable.bvwc(-1061018023));
		}
		if (index >= array.Length || index + count > array.Length)
		{
			throw new System.ArgumentException();
		}
		foreach (System.Collections.Generic.KeyValuePair<System.Int32, StoredValue> item in (System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<System.Int32, StoredValue>>)this)
		{
			array.SetValue(item, index++);
		}
	}
	System.Collections.IDictionaryEnumerator System.Collections.IDictionary.GetEnumerator()
	{
		return new PagedDictionary.DictionaryEnumeratorAdapter(GetEnumerator());
	}
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
	/// <summary>
	/// Wraps the generic pair enumerator so non-generic IDictionary callers get Key, Value and a
	/// DictionaryEntry as Current.
	/// </summary>
	private sealed class DictionaryEnumeratorAdapter : System.Collections.IDictionaryEnumerator, System.Collections.IEnumerator
	{
		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<System.Int32, StoredValue>> enumerator;
		internal DictionaryEnumeratorAdapter(System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<System.Int32, StoredValue>> enumerator)
		{
			this.enumerator = enumerator;
		}
		public Object Key
		{
			get
			{
				return enumerator.Current.Key;
			}
		}
		public Object Value
		{
			get
			{
				return enumerator.Current.Value;
			}
		}
		public System.Collections.DictionaryEntry Entry
		{
			get
			{
				return new System.Collections.DictionaryEntry(Key, Value);
			}
		}
		public Object Current
		{
			get
			{
				return Entry;
			}
		}
		public Boolean MoveNext()
		{
			return enumerator.MoveNext();
		}
		public void Reset()
		{
			enumerator.Reset();
		}
	}
}

/// <summary>
/// Passes its two static descriptors to the base record; the fields below make up the body handled
/// by the read and write overrides.
/// </summary>
internal sealed class RecordEntry : RecordBase<RecordEntry>, IRecord
{
	private String title;
	private String description;
	private UInt32 revision;
	private UInt16 flags;
	public RecordEntry() : base(descriptor, namedDescriptor)
	{
	}
	private static readonly FieldDescriptor<UInt16>.Descriptor descriptor =
		new FieldDescriptor<UInt16>.Descriptor(StringTable.bvwc(-1060855130), 14);
	private static readonly FieldDescriptor<UInt32>.NamedFieldDescriptor namedDescriptor =
		new FieldDescriptor<UInt32>.NamedFieldDescriptor(StringTable.bvwc(-1060905710));
	public String GetTitle()
	{
		return title;
	}
	public void SetTitle(String value)
	{
		title = value;
	}
	public String GetDescription()
	{
		return description;
	}
	public void SetDescription(String value)
	{
		description = value;
	}
	public UInt32 GetRevision()
	{
		return revision;
	}
	public void SetRevision(UInt32 value)
	{
		revision = value;
	}
	public UInt16 GetFlags()
	{
		return flags;
	}
	public void SetFlags(UInt16 value)
	{
		flags = value;
	}
	/// <summary>
	/// The read order (length-prefixed title, length-prefixed description, 32-bit revision, 16-bit
	/// flags) must match WriteBody exactly, or later fields would be misread.
	/// </summary>
	protected override void __nadb60fb28f991052ba880f57(ExtendedBinaryReader reader)
	{
		UInt32 length = reader.ReadUInt32();
		SetTitle(reader.ReadFixedString(length, null, 1));
		UInt32 length2 = reader.ReadUInt32();
		SetDescription(reader.ReadFixedString(length2, null, 1));
		SetRevision(reader.ReadUInt32());
		SetFlags(reader.ReadUInt16());
	}
	protected override void WriteBody(RecordWriter writer)
	{
		// Each string goes through cakg, in the same order the reader expects them.
		writer.cakg(GetTitle(), null, true, false, 1);
		writer.cakg(GetDescription(), null, true, false, 1);
		writer.Write(GetRevision());
		writer.Write(GetFlags());
	}
	/// <summary>
	/// Copies the base state through the paired base calls and the reserved value, then the four
	/// body fields; strings are shared, which is harmless because they are immutable.
	/// </summary>
	public override RecordEntry Clone()
	{
		RecordEntry clone = new RecordEntry();
		clone.__n592ff25a8c100359db146ec6(__n4c2562484e7cecb63bc03a2e());
		clone.SetTitle(GetTitle());
		clone.SetDescription(GetDescription());
		clone.SetRevision(GetRevision());
		clone.SetFlags(GetFlags());
		clone.__n45ab453974e537fd20837710(GetReservedValue());
		return clone;
	}
}

internal sealed class RangeCharMap : CharMapBase2
{
	private readonly GlyphIdTriple[] ranges;
	private RangeCharMap(GlyphIdTriple[] ranges)
	{
		this.ranges = ranges;
	}
	/// <summary>
	/// A linear scan where the first range containing the code wins. For example, range (0x41,
	/// 0x5A, 10) maps 0x43 to 10 + 2 = 12. Returns -1 when no range matches.
	/// </summary>
	public override Int32 MapCharacter(System.UInt16 charCode)
	{
		for (Int32 index = 0; index < ranges.Length; index++)
		{
			GlyphIdTriple range = ranges[index];
			if (range.GetFirstGlyph() <= charCode && charCode <= range.GetSecondGlyph())
				return (Int32)(range.GetThirdGlyph() + (charCode - range.GetFirstGlyph()));
		}
		return -1;
	}
	public static RangeCharMap Read(BinaryStreamReader reader)
	{
		// The first value read is the range count; each range then takes three more values.
		GlyphIdTriple[] ranges = new GlyphIdTriple[reader.bkqc()];
		for (Int32 index = 0; index < ranges.Length; index++)
			ranges[index] = new GlyphIdTriple(reader.bkqc(), reader.bkqc(), reader.bkqc());
		return new RangeCharMap(ranges);
	}
}

internal sealed class SvgWriter : DocumentWriterBase
{
	[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly IRasterSource rasterSource;
	public SvgWriter(IRasterSource rasterSource, CanvasRenderer renderer) : base(renderer)
	{
		// A null raster source is rejected here so that Write can use it without checks.
		this.rasterSource = rasterSource ?? throw new System.ArgumentNullException(StringTable.bvwc(-1060958906));
	}
	public override void Write(Document2 document, String outputPath, System.IO.Stream outputStream)
	{
		// Renders the document starting at page index 0 into a picture and reports the size it was
		// rendered at.
		using (SKPicture picture = PictureConverter.akyn(document, 0, rasterSource, context, out SKSize renderSize))
		{
			// Derives the output pixel size from the render size and the raster source settings at
			// 72 as the resolution argument; the other outputs are discarded.
			ExportHelper.aevi((PageSize)renderSize, rasterSource.Gamma(), rasterSource.Threshold(), ExportHelper.aevd(rasterSource), ExportHelper.aeve(rasterSource), 72, 0, out var desiredWidthPixels, out var desiredHeightPixels, out _, out _);
			// Disposing the SVG canvas at the end of this block completes the SVG written to
			// outputStream.
			using (SKCanvas canvas = SKSvgCanvas.Create(new SKRect(0, 0, desiredWidthPixels, desiredHeightPixels), outputStream))
			{
				// A pure scale with no translation maps render units to output pixels; a render
				// width of 720 and a desired width of 960 give an x scale of about 1.333.
				SKMatrix matrix = new SKMatrix((Single)(desiredWidthPixels / renderSize.Width), 0, 0, 0, (Single)(desiredHeightPixels / renderSize.Height), 0, 0, 0, 1);
				canvas.DrawPicture(picture, ref matrix);
			}
		}
	}
}
