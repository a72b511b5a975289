/*
 * Holds image-processing configuration: parallelism, an entry limit, a memory pool, a store, a
 * codec, a buffer size, a logger, a sync context and a concurrent dictionary of shared items. A
 * process-wide default is built during type initialization by running a fixed sequence of
 * visitors, each of which calls back into the new instance to adjust it. A ushort-typed value
 * accepts int and short input only when it fits the unsigned 16-bit range. A PDF object wraps a
 * dictionary holding version and count entries, and its static constructor registers a factory
 * that rebuilds the wrapper from an existing dictionary.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using GemBox.Pdf;
using GemBox.Pdf.Objects;

internal sealed class ImageCache
{
	private static readonly Lazy<ImageCache> defaultInstance = new(CreateDefault);
	/// <summary>
	/// Reading Value here makes the default instance get created during static initialization
	/// rather than on first use of GetDefault.
	/// </summary>
	private static readonly ImageCache instance = defaultInstance.Value;
	private bool isEnabled;
	private int entryLimit = 8096;
	/// <summary>
	/// Defaults to the number of logical processors on the machine.
	/// </summary>
	private int parallelism = Environment.ProcessorCount;
	private MemoryPoolBase options = MemoryPoolBase.GetShared();
	/// <summary>
	/// A concurrent dictionary, so callers sharing the instance can read and write items through
	/// GetItems from several threads.
	/// </summary>
	private readonly IDictionary<object, object> items = new ConcurrentDictionary<object, object>();
	private SyncContext syncContext = SyncContext.Current;
	private Store store = new Store();
	private Codec codec = new FileStreamProvider();
	/// <summary>
	/// 0x100000 is 1,048,576.
	/// </summary>
	private int bufferSize = 0x100000;
	private Logger logger = new DefaultLogger();

	public ImageCache()
	{
	}

	/// <summary>
	/// Each visitor receives Visit(this) in array order, so later visitors see, and can override,
	/// what earlier ones set. A null array leaves the field defaults untouched.
	/// </summary>
	public ImageCache(params IContentVisitor[] visitors)
	{
		if (visitors is not null)
		{
			foreach (var visitor in visitors)
				visitor.Visit(this);
		}
	}

	public static ImageCache GetDefault() => instance;

	public int GetParallelism() => parallelism;

	public void SetParallelism(int value)
	{
		// Accepts -1 or any positive value: -1 and 4 pass, while 0 and -2 throw.
		if (value is 0 or < -1)
			throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898441807));

		parallelism = value;
	}

	public int GetEntryLimit() => entryLimit;

	public void SetEntryLimit(int value)
	{
		// The limit must be at least 1.
		if (value <= 0)
			throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898441836));

		entryLimit = value;
	}

	public bool GetIsEnabled() => isEnabled;

	public void SetIsEnabled(bool value) => isEnabled = value;

	public IDictionary<object, object> GetItems() => items;

	public IEnumerable<INamedResource> GetEntries() => GetStore().GetItems();

	public SyncContext GetSyncContext() => syncContext;

	public void SetSyncContext(SyncContext value) => syncContext = value;

	public Store GetStore() => store;

	private void SetStore(Store value) => store = value;

	public MemoryPoolBase GetOptions() => options;

	public void SetOptions(MemoryPoolBase value)
	{
		Guard2.RequireNotNull(value, ResourceStrings.ResolveString(1898441869));
		options = value;
	}

	internal int GetStoreCount() => GetStore().GetCount();

	internal Codec GetCodec() => codec;

	internal void SetCodec(Codec value) => codec = value;

	internal int GetBufferSize() => bufferSize;

	internal void SetBufferSize(int value) => bufferSize = value;

	internal Logger GetLogger() => logger;

	internal void SetLogger(Logger value) => logger = value;

	public void Apply(IContentVisitor visitor)
	{
		Guard2.RequireNotNull(visitor, ResourceStrings.ResolveString(1898441915));
		visitor.Visit(this);
	}

	/// <summary>
	/// Copies the listed settings into a new instance and runs them through its setters. The items
	/// dictionary is not copied, so the clone starts with its own empty one from the field
	/// initializer.
	/// </summary>
	public ImageCache Clone()
	{
		ImageCache clone = new ImageCache();
		clone.SetParallelism(GetParallelism());
		clone.SetEntryLimit(GetEntryLimit());
		clone.SetStore(GetStore());
		clone.options = options;
		clone.SetLogger(GetLogger());
		clone.SetSyncContext(GetSyncContext());
		clone.SetCodec(GetCodec());
		clone.SetBufferSize(GetBufferSize());
		return clone;
	}

	/// <summary>
	/// The visitors run in the order listed, so a setting written by more than one of them ends
	/// with the last writer's value.
	/// </summary>
	internal static ImageCache CreateDefault()
	{
		return new ImageCache(
			new ServiceRegistrar(),
			new ComponentRegistrar(),
			new ServiceRegistrar3(),
			new ShadowPlugin(),
			new ServiceRegistrar2(),
			new ColorPlugin(),
			new ComponentRegistrar2(),
			new ServiceRegistrar4());
	}
}

internal sealed class UShortConverter : TypedValue<ushort>
{
	public UShortConverter(UShortValue<ushort> value) : base(value)
	{
	}

	public UShortConverter(TagKind kind) : base(kind)
	{
	}

	private UShortConverter(UShortConverter other) : base((BaseValue)other)
	{
	}

	public override TiffFieldType2 GetPrimitiveKind() => TiffFieldType2.Short;

	protected override string GetDisplayName() => GetValue().ToString(CultureInfo.InvariantCulture);

	/// <summary>
	/// Tries the base conversion first. After that, an int is accepted only in the range 0 to 65535
	/// and a short only when it is not negative, so 70000 and -1 return false. Any other type
	/// returns false.
	/// </summary>
	public override bool TrySetValue(object value)
	{
		if (base.TrySetValue(value))
			return true;

		if (value is int intValue)
		{
			if (intValue >= 0 && intValue <= ushort.MaxValue)
			{
				SetValue((ushort)intValue);
				return true;
			}
			return false;
		}

		if (value is short shortValue)
		{
			if (shortValue >= 0)
			{
				SetValue((ushort)shortValue);
				return true;
			}
			return false;
		}

		return false;
	}

	public override Cloneable Clone() => new UShortConverter(this);
}

internal sealed class PdfVersionObject : PdfObject
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	internal static readonly PdfName typeName;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor versionEntry;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private static readonly PdfEntryDescriptor countEntry;

	private readonly PdfDictionary source;

	/// <summary>
	/// Registers a dictionary factory so that existing dictionaries can be wrapped as this type.
	/// </summary>
	static PdfVersionObject()
	{
		typeName = PdfName.GetOrCreate(ResourceStrings.ResolveString(1898110194));
		versionEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898110181), PdfObjectType2.Name, 116, PdfVersion.PDF_1_0, PdfRequirement.Required, null);
		countEntry = new PdfEntryDescriptor(ResourceStrings.ResolveString(1898110231), PdfObjectType2.Number, 116, PdfVersion.PDF_1_0, PdfRequirement.Required, null);
		PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfVersionObject>(dictionary => new PdfVersionObject(dictionary)));
	}

	private PdfVersionObject(PdfDictionary dictionary)
	{
		source = dictionary;
		// Links the dictionary back to this wrapper through its State.
		source.State = this;
	}

	/// <summary>
	/// Creates a dictionary sized for the two entries, then writes both required values.
	/// </summary>
	public PdfVersionObject(PdfVersion version, int count) : this(PdfDictionary.Create(2))
	{
		SetVersion(version);
		SetCount(count);
	}

	internal override PdfBasicCollection Source => source;

	internal override PdfDictionary GetDictionary() => source;

	public void SetVersion(PdfVersion version)
	{
		source.SetEntry(versionEntry, EnumHelper.ToName(version));
	}

	public void SetCount(int count)
	{
		source.SetEntry(countEntry, PdfInteger.Create(count));
	}

	[Serializable]
	private sealed class Factory
	{
		public static readonly Factory instance = new Factory();

		public Factory()
		{
		}

		internal PdfVersionObject Create(PdfDictionary dictionary) => new PdfVersionObject(dictionary);
	}
}
