/*
 * Holds configuration and shared services for rendering: parallelism, buffer size, a memory pool,
 * a concurrent item dictionary, the current scope, a font registry, a resource resolver, a segment
 * size limit and a buffer allocator. Registrars passed to the constructor or to Apply configure an
 * instance by calling back into it. Default returns one instance built with a fixed set of
 * registrars. Clone copies the settings into a new instance and shares the referenced objects, but
 * it does not copy the enabled flag or the item dictionary.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

internal sealed class RenderContext2
{
	private bool enabled;
	private int bufferSize = 8096;
	private int degreeOfParallelism = Environment.ProcessorCount;
	private MemoryPool policy = MemoryPool.GetShared();
	private readonly IDictionary<object, object> items = new ConcurrentDictionary<object, object>();
	/// <summary>
	/// Captured from RenderScope.Current when the instance is created.
	/// </summary>
	private RenderScope context = RenderScope.Current;
	private FontRegistry cache = new FontRegistry();
	private IResourceResolver logger = new FileStreamOpener();
	private int maxSegmentBytes = 1048576;
	private IBufferAllocator allocator = new DefaultBufferAllocator();

	public RenderContext2()
	{
	}

	/// <summary>
	/// Registrars are applied in array order. A null array leaves the defaults in place.
	/// </summary>
	public RenderContext2(params ServiceRegistrarBase[] registrars)
	{
		if (registrars != null)
		{
			foreach (ServiceRegistrarBase registrar in registrars)
			{
				registrar.Apply(this);
			}
		}
	}

	/// <summary>
	/// These two fields must stay in this order, because the second reads the first during static
	/// initialization. As a result, the default instance is built when the class is initialized.
	/// </summary>
	private static readonly Lazy<RenderContext2> lazyDefault = new Lazy<RenderContext2>(CreateDefault);
	private static readonly RenderContext2 defaultContext = lazyDefault.Value;

	public static RenderContext2 Default()
	{
		return defaultContext;
	}

	public int GetDegreeOfParallelism()
	{
		return this.degreeOfParallelism;
	}

	public void SetDegreeOfParallelism(int value)
	{
		// Accepts -1 or any positive count; 0 and values below -1 throw.
		if (value == 0 || value < -1)
		{
			throw new ArgumentOutOfRangeException(StringTable.GetString(-1060721740));
		}
		this.degreeOfParallelism = value;
	}

	public int GetBufferSize()
	{
		return this.bufferSize;
	}

	public void SetBufferSize(int value)
	{
		// The buffer size must be positive.
		if (value <= 0)
		{
			throw new ArgumentOutOfRangeException(StringTable.GetString(-1060721767));
		}
		this.bufferSize = value;
	}

	public bool IsEnabled()
	{
		return this.enabled;
	}

	public void SetEnabled(bool value)
	{
		this.enabled = value;
	}

	public IDictionary<object, object> Items()
	{
		return this.items;
	}

	public IEnumerable<IDocumentNode> EnumerateHandles()
	{
		// Enumerates the keys of the font registry.
		return this.GetCache().GetKeys();
	}

	public RenderScope GetContext()
	{
		return this.context;
	}

	public void SetContext(RenderScope value)
	{
		this.context = value;
	}

	public FontRegistry GetCache()
	{
		return this.cache;
	}

	/// <summary>
	/// Private, so outside this class only Clone can give an instance another registry.
	/// </summary>
	private void SetCache(FontRegistry value)
	{
		this.cache = value;
	}

	public MemoryPool GetPolicy()
	{
		return this.policy;
	}

	public void SetPolicy(MemoryPool value)
	{
		Guard.NotNull<MemoryPool>(value, StringTable.GetString(-1060721670));
		this.policy = value;
	}

	internal int GetCacheCount()
	{
		// Returns the registry's GetVersion value.
		return this.GetCache().GetVersion();
	}

	internal IResourceResolver GetLogger()
	{
		return this.logger;
	}

	internal void SetLogger(IResourceResolver value)
	{
		this.logger = value;
	}

	internal int GetMaxSegmentBytes()
	{
		return this.maxSegmentBytes;
	}

	internal void SetMaxSegmentBytes(int value)
	{
		// Stored without a range check, unlike the two public setters above.
		this.maxSegmentBytes = value;
	}

	internal IBufferAllocator GetAllocator()
	{
		return this.allocator;
	}

	internal void SetAllocator(IBufferAllocator value)
	{
		this.allocator = value;
	}

	public void Apply(ServiceRegistrarBase registrar)
	{
		Guard.NotNull<ServiceRegistrarBase>(registrar, StringTable.GetString(-1060721728));
		registrar.Apply(this);
	}

	/// <summary>
	/// Copying goes through the setters, so their range checks run again on values that already
	/// passed them.
	/// </summary>
	public RenderContext2 Clone()
	{
		RenderContext2 copy = new RenderContext2();
		copy.SetDegreeOfParallelism(this.GetDegreeOfParallelism());
		copy.SetBufferSize(this.GetBufferSize());
		copy.SetCache(this.GetCache());
		// Assigned directly, skipping the null check in SetPolicy.
		copy.policy = this.policy;
		copy.SetAllocator(this.GetAllocator());
		copy.SetContext(this.GetContext());
		copy.SetLogger(this.GetLogger());
		copy.SetMaxSegmentBytes(this.GetMaxSegmentBytes());
		return copy;
	}

	internal static RenderContext2 CreateDefault()
	{
		return new RenderContext2(new ServiceRegistrarBase[]
		{
			new ServiceRegistrar(),
			new CodecRegistrar(),
			new FontServiceRegistrar(),
			new ChartServiceRegistrar(),
			new ServiceRegistrationModule(),
			new ServiceRegistrar2(),
			new ExportServiceRegistrar(),
			new PrintServiceRegistrar()
		});
	}
}
