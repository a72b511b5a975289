/*
 * Holds processing settings such as parallelism, buffer sizes, the memory allocator and an
 * extension registry, and shares one default instance built from a fixed list of modules. Each
 * module receives the context through Serialize and configures it, in the order passed to the
 * constructor. Clone copies settings into a fresh context but shares the same registry, allocator,
 * decoder and parser objects.
 */
using System;
using System.Collections.Generic;

internal sealed class RenderContext
{
    private bool _unused;

    private int _maxBytes = 8096;

    private int _stacksPerBucket = Environment.ProcessorCount;

    private MemoryAllocatorBase _bufferManager = MemoryAllocatorBase.CreateDefault();

    private readonly IDictionary<object, object> _properties = new System.Collections.Concurrent.ConcurrentDictionary<object, object>();
    private StreamSeekOrigin _pngExportOptions = StreamSeekOrigin.Current;
    private ExtensionRegistry _jpegExportOptions = new();
    private IStreamOpener _gifExportOptions = new DefaultStreamOpener();
    private int _maxHeapBufferSize = 1024 * 1024;
    private Decoder _gifEncoderBits = new DefaultProcessorFactory();

    public RenderContext()
    {
    }

    /// <summary>
    /// Modules run one after another against this instance, so a later module sees what an earlier
    /// one set and can override it. A null array applies nothing.
    /// </summary>
    public RenderContext(params IModelWriter[] configurationModules) : this()
    {
        if (configurationModules != null)
            foreach (var configurationModule in configurationModules)
                configurationModule.Serialize(this);
    }

    private static readonly Lazy<RenderContext> s_lazyDefaultConfig = new Lazy<RenderContext>(CreateDefaultModules);
    /// <summary>
    /// Static initializers run in textual order, so the Lazy exists before this line reads it. The
    /// default context is therefore built when the type is initialized, not on the first GetDefault
    /// call.
    /// </summary>
    private static readonly RenderContext s_default = s_lazyDefaultConfig.Value;

    /// <summary>
    /// Gets the default context.
    /// </summary>
    public static RenderContext GetDefault() => s_default;

    public int GetMaxDegreeOfParallelism() => _stacksPerBucket;

    public void SetMaxDegreeOfParallelism(int value)
    {
        // Accepts -1 or any positive number, and 0 or anything below -1 throws. The default is the
        // processor count.
        if (value == 0 || value < -1) throw new ArgumentOutOfRangeException(StringResources.GetString(1104336611));
        _stacksPerBucket = value;
    }

    public int GetBufferSize() => _maxBytes;

    public void SetBufferSize(int value)
    {
        // Zero or negative sizes throw, and the default is 8096.
        if (value <= 0) throw new ArgumentOutOfRangeException(StringResources.GetString(1104336390));
        _maxBytes = value;
    }

    public bool GetIsEnabled()
    {
        return _unused;
    }

    public void SetIsEnabled(bool value)
    {
        _unused = value;
    }

    /// <summary>Gets the set of properties.</summary>
    public IDictionary<object, object> GetProperties() => _properties;

    public IEnumerable<FormatKey> GetBundles() => GetPipeline().GetKeys();

    public StreamSeekOrigin GetProfile() => _pngExportOptions;

    public void SetProfile(StreamSeekOrigin value) => _pngExportOptions = value;

    public ExtensionRegistry GetPipeline() => _jpegExportOptions;

    private void SetPipeline(ExtensionRegistry value) => _jpegExportOptions = value;

    public MemoryAllocatorBase GetAllocator() => _bufferManager;

    public void SetAllocator(MemoryAllocatorBase value)
    {
        Guard.NotNull(value, StringResources.GetString(1104336417));
        _bufferManager = value;
    }

    internal int GetPipelineCount() => GetPipeline().GetGeneration();

    internal IStreamOpener GetParser() => _gifExportOptions;

    internal void SetParser(IStreamOpener value) => _gifExportOptions = value;

    internal int GetSegmentSize() => _maxHeapBufferSize;

    internal void SetSegmentSize(int value) => _maxHeapBufferSize = value;

    internal Decoder GetDecoder() => _gifEncoderBits;

    internal void SetDecoder(Decoder value) => _gifEncoderBits = value;

    public void ApplyModule(IModelWriter configurationModule)
    {
        Guard.NotNull(configurationModule, StringResources.GetString(1104336479));
        configurationModule.Serialize(this);
    }

    public RenderContext Clone()
    {
        // The new context starts from its own field defaults, so the properties dictionary comes
        // back empty and the enabled flag false. Only the values copied below carry over.
        var configuration = new RenderContext();

        // Going through the public setters reruns their range checks, which the copied values
        // already pass.
        configuration.SetMaxDegreeOfParallelism(GetMaxDegreeOfParallelism());
        configuration.SetBufferSize(GetBufferSize());

        configuration.SetPipeline(GetPipeline());

        // Assigned directly, which skips the null check in SetAllocator.
        configuration._bufferManager = _bufferManager;

        configuration.SetDecoder(GetDecoder());
        configuration.SetProfile(GetProfile());
        configuration.SetParser(GetParser());
        configuration.SetSegmentSize(GetSegmentSize());

        return configuration;
    }

    internal static RenderContext CreateDefaultModules()
    {
        return new RenderContext(new HandlerRegistration(), new PipelineConfigurator2(), new FormatModule(), new RegistrationModule(), new ServiceModule(), new PipelineConfigurator(), new CodecModule(), new ExtensionModule());
    }
}
