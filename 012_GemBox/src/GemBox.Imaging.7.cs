/*
 * Gathers small helpers for reading and writing font and image data. IndexMap gives an indexed
 * view of a value segment through a separate index segment. TypeRegistry maps string names and CLR
 * types to factory functions that build ResourceBase objects from a FontReader. RangeLookupTable
 * parses a keyed set of ranges and explicit values from a big-endian stream, and one parse is
 * shared by every table it yields. ValueAccessor forwards typed writes to a BufferWriter, and
 * ThreadSlot keeps one reusable object per thread. The remaining types are singletons or static
 * holders that hand out fixed instances.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

/// <summary>
/// A read-only view where element i is values[indices[i]], so values can be reordered or repeated
/// without copying them. For example, values {a,b,c} and indices {2,0} give the sequence c, a.
/// </summary>
internal readonly struct IndexMap<T0> where T0 : struct
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ReadOnlyArraySegment<T0> values;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ReadOnlyArraySegment<int> indices;

	/// <summary>
	/// Both segments are passed to Guard.hnw together with a resource string before either is
	/// stored.
	/// </summary>
	public IndexMap(in ReadOnlyArraySegment<T0> values, in ReadOnlyArraySegment<int> indices)
	{
		Guard.hnw(values.GetLength(), indices.GetLength(), StringResources.GetString(1104342332));
		this.values = values;
		this.indices = indices;
	}

	/// <summary>
	/// The view's length comes from the index segment, not the value segment, so it can be shorter
	/// or longer than values.
	/// </summary>
	public int Count()
	{
		return indices.GetLength();
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public T0 this[int index]
	{
		// Two lookups per access: the index segment must be valid at index, and the stored index
		// must be valid in values, or the underlying segment's indexer decides what happens.
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		get
		{
			return values[indices[index]];
		}
	}
}

/// <summary>
/// A settings record cloned through CloneableSettings; format starts at 1 and names starts as an
/// empty list.
/// </summary>
internal sealed class TableRecord : CloneableSettings
{
	private PageLayout layout;

	private int entryCount;

	private ushort format = 1;

	private IList<string> names = new List<string>();

	public TableRecord()
	{
	}

	/// <summary>
	/// Copy constructor behind Clone: names are added one by one into this instance's own list, so
	/// adding to or removing from the clone's list leaves the source's list unchanged. Layout is
	/// assigned as is.
	/// </summary>
	private TableRecord(TableRecord source)
	{
		SetFormat(source.GetFormat());
		SetLayout(source.GetLayout());
		SetEntryCount(source.GetEntryCount());
		for (int i = 0; i < source.GetNames().Count; i++)
		{
			GetNames().Add(source.GetNames()[i]);
		}
	}

	public ushort GetFormat()
	{
		return format;
	}

	public void SetFormat(ushort value)
	{
		format = value;
	}

	public PageLayout GetLayout()
	{
		return layout;
	}

	public void SetLayout(PageLayout value)
	{
		layout = value;
	}

	public int GetEntryCount()
	{
		return entryCount;
	}

	public void SetEntryCount(int value)
	{
		entryCount = value;
	}

	public IList<string> GetNames()
	{
		return names;
	}

	/// <summary>
	/// Replaces the list itself, so later changes made through the caller's list are seen here;
	/// Clone still copies the elements.
	/// </summary>
	public void SetNames(IList<string> value)
	{
		names = value;
	}

	public CloneableSettings Clone()
	{
		return new TableRecord(this);
	}
}

/// <summary>
/// Name-keyed and type-keyed factory tables are filled only by the constructor, and the shared
/// instance is built once by the static initializer.
/// </summary>
internal sealed class TypeRegistry
{
	private readonly Dictionary<string, Func<FontReader, ResourceBase>> factoriesByName = new Dictionary<string, Func<FontReader, ResourceBase>>();

	private readonly Dictionary<Type, string> namesByType = new Dictionary<Type, string>();

	private readonly Dictionary<Type, Func<FontReader, ResourceBase>> factoriesByType = new Dictionary<Type, Func<FontReader, ResourceBase>>();

	private static TypeRegistry Instance
	{
		get;
	} = new TypeRegistry();

	public static TypeRegistry GetInstance()
	{
		return Instance;
	}

	/// <summary>
	/// Each entry binds a resource-table name to the static method that reads that table from a
	/// FontReader.
	/// </summary>
	public TypeRegistry()
	{
		Register<ResourceKind01>(StringResources.GetString(1104342652), ResourceKind01.vyv);
		Register<ResourceKind02>(StringResources.GetString(1104315351), ResourceKind02.lzo);
		Register<ResourceKind03>(StringResources.GetString(1104315382), ResourceKind03.iao);
		Register<HorizontalHeaderTable>(StringResources.GetString(1104315259), HorizontalHeaderTable.ReadFromContainer);
		Register<ResourceKind05>(StringResources.GetString(1104314545), ResourceKind05.ijr);
		Register<FontTableHeader>(StringResources.GetString(1104322258), FontTableHeader.ReadHeader);
		Register<ResourceKind07>(StringResources.GetString(1104322247), ResourceKind07.rhj);
		Register<ResourceKind08>(StringResources.GetString(1104314554), ResourceKind08.ainm);
		Register<Os2Table>(StringResources.GetString(1104314573), Os2Table.Load);
		Register<ResourceKind10>(StringResources.GetString(1104322248), ResourceKind10.acob);
		Register<ResourceKind11>(StringResources.GetString(1104322301), ResourceKind11.ajgg);
		Register<ResourceKind12>(StringResources.GetString(1104341013), ResourceKind12.alvj);
		Register<ResourceKind13>(StringResources.GetString(1104315352), ResourceKind13.nyn);
		Register<ClassLookupTable>(StringResources.GetString(1104315341), ClassLookupTable.Read);
		Register<Frame2>(StringResources.GetString(1104340995), Frame2.almn);
		Register<Input>(StringResources.GetString(1104341044), Input.aexu);
		Register<ResourceKind17>(StringResources.GetString(1104322278), ResourceKind17.zjm);
		Register<ResourceKind18>(StringResources.GetString(1104322283), ResourceKind18.qmw);
		Register<ResourceKind19>(StringResources.GetString(1104322076), ResourceKind19.agws);
		Register<ResourceKind20>(StringResources.GetString(1104341049), ResourceKind20.jiw);
		Register<ResourceKind21>(StringResources.GetString(1104322203), ResourceKind21.tha);
		Register<FontFileCollection>(StringResources.GetString(1104345719), FontFileCollection.Open);
		Register<GlyphRecordList>(StringResources.GetString(1104345720), GlyphRecordList.Load);
	}

	/// <summary>
	/// Returns null for a type that was never registered instead of throwing.
	/// </summary>
	public string GetName(Type type)
	{
		string value;
		namesByType.TryGetValue(type, out value);
		return value;
	}

	public string GetName<TType>()
	{
		string value;
		namesByType.TryGetValue(typeof(TType), out value);
		return value;
	}

	internal IEnumerable<Type> GetTypes()
	{
		return namesByType.Keys;
	}

	internal IEnumerable<string> GetNames()
	{
		return namesByType.Values;
	}

	/// <summary>
	/// A name that is already present is skipped silently, so the first registration wins. A type
	/// registered twice under two different names would make namesByType.Add throw.
	/// </summary>
	private void Register<T>(string name, Func<FontReader, T> factory) where T : ResourceBase
	{
		lock (factoriesByName)
		{
			if (!factoriesByName.ContainsKey(name))
			{
				factoriesByName.Add(name, factory);
				namesByType.Add(typeof(T), name);
				factoriesByType.Add(typeof(T), factory);
			}
		}
	}

	/// <summary>
	/// Unknown names do not fail: they yield a LabelHolder carrying the name, so callers always get
	/// a ResourceBase back.
	/// </summary>
	internal ResourceBase Create(string name, FontReader reader)
	{
		if (!factoriesByName.TryGetValue(name, out var factory))
		{
			return new LabelHolder(name);
		}
		return factory(reader);
	}

	/// <summary>
	/// Unlike the name-based overload, an unregistered type throws. The double cast through object
	/// lets the generic result be returned from the non-generic factory delegate.
	/// </summary>
	internal TTable Create<TTable>(FontReader reader) where TTable : ResourceBase
	{
		if (factoriesByType.TryGetValue(typeof(TTable), out var factory))
		{
			return (TTable)(object)factory(reader);
		}
		throw new Exception(StringResources.GetString(1104322049));
	}
}

/// <summary>
/// Singleton with a private constructor; every descriptor it creates is a new instance.
/// </summary>
internal sealed class DescriptorProvider : ProviderBase<Descriptor>, FormatKey
{
	private DescriptorProvider()
	{
	}

	private static DescriptorProvider Instance
	{
		get;
	} = new DescriptorProvider();

	public static DescriptorProvider GetInstance()
	{
		return Instance;
	}

	[SpecialName]
	public string Name()
	{
		return StringResources.GetString(1104324459);
	}

	[SpecialName]
	public string Description()
	{
		return StringResources.GetString(1104324490);
	}

	[SpecialName]
	public IEnumerable<string> __n3d91a53d0addd12da47aff72()
	{
		return StringCatalog.msq;
	}

	[SpecialName]
	public IEnumerable<string> __n479fd661cf9cf076bebe9881()
	{
		return StringCatalog.msr;
	}

	public Descriptor CreateDescriptor()
	{
		return new Descriptor();
	}
}

/// <summary>
/// Wraps a BufferWriter and forwards each call to it, so copies of this struct all write to the
/// same writer.
/// </summary>
internal readonly struct ValueAccessor
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly BufferWriter writer;

	internal ValueAccessor(BufferWriter writer)
	{
		this.writer = writer;
	}

	public uint GetOffset()
	{
		return (uint)writer.pvd();
	}

	/// <summary>
	/// The offset and size setters both pass the value through ByteOrder.sbm before handing it to
	/// the writer.
	/// </summary>
	public void SetOffset(uint value)
	{
		writer.pve(ByteOrder.sbm(value));
	}

	public uint GetSize()
	{
		return (uint)writer.pvf();
	}

	public void SetSize(uint value)
	{
		writer.pvg(ByteOrder.sbm(value));
	}

	public void Write(byte value)
	{
		writer.pvl(value);
	}

	/// <summary>
	/// The cast keeps the bit pattern, so -1 is written as 255.
	/// </summary>
	public void Write(sbyte value)
	{
		writer.pvl((byte)value);
	}

	public void Write(ushort value)
	{
		writer.pvn(value);
	}

	public void Write(short value)
	{
		writer.pvn(value);
	}

	public void Write(int value)
	{
		writer.pvp(value);
	}

	/// <summary>
	/// Casting uint to int keeps the bits in the default unchecked context, so 0xFFFFFFFF is passed
	/// as -1.
	/// </summary>
	public void Write(uint value)
	{
		writer.pvr((int)value);
	}

	/// <summary>
	/// Each numbered overload routes to the same writer method as the unnumbered overload for that
	/// value type.
	/// </summary>
	public void Write2(int value)
	{
		writer.pvr(value);
	}

	public void Write3(int value)
	{
		writer.pvr(value);
	}

	public void Write2(short value)
	{
		writer.pvn(value);
	}

	public void Write2(ushort value)
	{
		writer.pvn(value);
	}

	public void Write3(short value)
	{
		writer.pvn(value);
	}

	public void Write(long value)
	{
		writer.pvt(value);
	}

	public void Write3(ushort value)
	{
		writer.pvn(value);
	}

	public void Write2(uint value)
	{
		writer.pvr((int)value);
	}

	public void Write3(uint value)
	{
		writer.pvr((int)value);
	}

	public void WriteBytes(byte[] buffer, int offset, int count)
	{
		writer.pvv(buffer, offset, count);
	}

	public int ReadFrom(Stream stream, int count)
	{
		return writer.pvv(stream, count);
	}

	public override string ToString()
	{
		return string.Format((IFormatProvider)null, StringResources.GetString(1104278036), GetOffset(), GetSize());
	}
}

/// <summary>
/// One cached item per thread, because the field is thread-static, so no locking is needed. Each
/// thread starts with an empty slot.
/// </summary>
internal static class ThreadSlot<T0> where T0 : class, IResettable
{
	[ThreadStatic]
	private static T0 cached;

	/// <summary>
	/// Calls the item's IResettable method before returning it, then clears the slot, so the same
	/// instance is never handed out twice from one slot.
	/// </summary>
	public static bool TryTake([MaybeNullWhen(false)] out T0 item)
	{
		T0 current = cached;
		if (current == null)
		{
			item = default(T0);
			return false;
		}
		item = current;
		item.__nc76e81f4cf6bb08fb2854a77();
		cached = default(T0);
		return true;
	}

	/// <summary>
	/// Overwrites whatever item was cached, so only the most recently stored item is kept.
	/// </summary>
	public static void Store(T0 item)
	{
		cached = item;
	}
}

/// <summary>
/// Every instance built by FromRecords shares one dictionary keyed by the selector's integer value.
/// </summary>
internal sealed class RangeLookupTable : CmapSubtableBase
{
	private readonly Dictionary<int, LookupSegments> segmentsByKey;

	private RangeLookupTable(Dictionary<int, LookupSegments> segmentsByKey, FontHeader header, ushort platform)
		: base(header, platform, 5)
	{
		this.segmentsByKey = segmentsByKey;
	}

	/// <summary>
	/// The plain lookup path never finds a glyph and the key list is always empty; results come
	/// only through Lookup.
	/// </summary>
	public override bool TryGetValue2(CodePointSource codePoint, out ushort glyph)
	{
		glyph = 0;
		return false;
	}

	public override IEnumerable<int> GetKeys()
	{
		return Array.Empty<int>();
	}

	/// <summary>
	/// When the selector key is absent, the result is 0. When it is present, a code point listed in
	/// the explicit values returns its mapped value, and any other code point returns defaultValue.
	/// Range ends are exclusive: start 0x100 with end 0x103 covers 0x100 to 0x102.
	/// </summary>
	public ushort Lookup(CodePointSource codePoint, ushort defaultValue, CodePointSource selector)
	{
		if (segmentsByKey.TryGetValue(selector.jex(), out var segments))
		{
			if (segments.GetValues().TryGetValue(codePoint.jex(), out var value))
			{
				return value;
			}
			for (int i = 0; i < segments.GetRangeStarts().Count; i++)
			{
				if (codePoint.jex() >= segments.GetRangeStarts()[i] && codePoint.jex() < segments.GetRangeEnds()[i])
				{
					return defaultValue;
				}
			}
			return defaultValue;
		}
		return 0;
	}

	/// <summary>
	/// This is an iterator, so nothing is read until the first element is requested, and the
	/// reader's position is consumed at that time. The first header value is read and discarded,
	/// and the second is the record count.
	/// </summary>
	public static IEnumerable<RangeLookupTable> FromRecords(IEnumerable<SourceEntry> records, BigEndianReader reader, long baseOffset)
	{
		reader.angh();
		uint count = reader.angh();
		Dictionary<int, LookupSegments> segmentsByKey = new Dictionary<int, LookupSegments>();
		List<int> keys = new List<int>();
		List<uint> rangeOffsets = new List<uint>();
		List<uint> valueOffsets = new List<uint>();
		// The whole record array is read before any seek, because the later seeks move the reader
		// away from it.
		for (long index = 0; index < count; index++)
		{
			keys.Add(reader.angg());
			rangeOffsets.Add(reader.angh());
			valueOffsets.Add(reader.angh());
		}
		for (int index = 0; index < keys.Count; index++)
		{
			LookupSegments segments = new LookupSegments();
			// An offset of zero means the record has no range list, so its segment lists stay
			// empty.
			if (rangeOffsets[index] != 0)
			{
				reader.anfo(baseOffset + rangeOffsets[index], SeekOrigin.Begin);
				uint rangeCount = reader.angh();
				for (int i = 0; i < rangeCount; i++)
				{
					int start = reader.angg();
					segments.GetRangeStarts().Add(start);
					// The stored end is start plus the next value read, giving an exclusive end
					// that matches the comparison in Lookup.
					segments.GetRangeEnds().Add(start + reader.anfp());
				}
			}
			if (valueOffsets[index] != 0)
			{
				reader.anfo(baseOffset + valueOffsets[index], SeekOrigin.Begin);
				uint valueCount = reader.angh();
				for (int j = 0; j < valueCount; j++)
				{
					int key = reader.angg();
					ushort value = reader.anfz();
					// Dictionary.Add throws on a repeated key, both here and for repeated selector
					// keys at the end of each record.
					segments.GetValues().Add(key, value);
				}
			}
			segmentsByKey.Add(keys[index], segments);
		}
		// Yields one table per source entry, each taking its header and platform from the entry.
		foreach (SourceEntry record in records)
		{
			yield return new RangeLookupTable(segmentsByKey, record.aole(), record.aolf());
		}
	}

	private sealed class LookupSegments
	{
		private readonly List<int> rangeStarts = new List<int>();

		private readonly List<int> rangeEnds = new List<int>();

		private readonly Dictionary<int, ushort> values = new Dictionary<int, ushort>();

		public List<int> GetRangeStarts()
		{
			return rangeStarts;
		}

		public List<int> GetRangeEnds()
		{
			return rangeEnds;
		}

		public Dictionary<int, ushort> GetValues()
		{
			return values;
		}
	}
}

/// <summary>
/// Fourteen values are captured from PresetSource2 and PresetSource once, during type
/// initialization.
/// </summary>
internal static class StandardPresets
{
	private static readonly ImageFrame2 preset01;

	private static readonly ImageFrame2 preset02;

	private static readonly ImageFrame2 preset03;

	private static readonly ImageFrame2 preset04;

	private static readonly ImageFrame2 preset05;

	private static readonly ImageFrame2 preset06;

	private static readonly ImageFrame2 preset07;

	private static readonly ImageFrame2 preset08;

	private static readonly ImageFrame2 preset09;

	private static readonly ImageFrame2 preset10;

	private static readonly ImageFrame2 preset11;

	private static readonly ImageFrame2 preset12;

	private static readonly ImageFrame2 preset13;

	private static readonly ImageFrame2 preset14;

	static StandardPresets()
	{
		preset01 = PresetSource2.aixi;
		preset02 = PresetSource2.aixm;
		preset03 = PresetSource2.aixj;
		preset04 = PresetSource2.aixk;
		preset05 = PresetSource2.aixl;
		preset06 = PresetSource.rgi;
		preset07 = PresetSource.rgj;
		preset08 = PresetSource.rgk;
		preset09 = PresetSource.rgl;
		preset10 = PresetSource.rgm;
		preset11 = PresetSource.rgn;
		preset12 = PresetSource.rgo;
		preset13 = PresetSource.rgp;
		preset14 = PresetSource.rgq;
	}

	/// <summary>
	/// Each getter returns the value captured by the static constructor; nothing is recomputed per
	/// call.
	/// </summary>
	public static ImageFrame2 GetPreset01()
	{
		return preset01;
	}

	public static ImageFrame2 GetPreset02()
	{
		return preset02;
	}

	public static ImageFrame2 GetPreset03()
	{
		return preset03;
	}

	public static ImageFrame2 GetPreset04()
	{
		return preset04;
	}

	public static ImageFrame2 GetPreset05()
	{
		return preset05;
	}

	public static ImageFrame2 GetPreset06()
	{
		return preset06;
	}

	public static ImageFrame2 GetPreset07()
	{
		return preset07;
	}

	public static ImageFrame2 GetPreset08()
	{
		return preset08;
	}

	public static ImageFrame2 GetPreset09()
	{
		return preset09;
	}

	public static ImageFrame2 GetPreset10()
	{
		return preset10;
	}

	public static ImageFrame2 GetPreset11()
	{
		return preset11;
	}

	public static ImageFrame2 GetPreset12()
	{
		return preset12;
	}

	public static ImageFrame2 GetPreset13()
	{
		return preset13;
	}

	public static ImageFrame2 GetPreset14()
	{
		return preset14;
	}
}
