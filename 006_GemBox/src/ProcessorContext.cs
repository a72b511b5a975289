/*
 * Bundles the inputs for one image operation: a source transform, a target node list, a required
 * name, and primary, fallback and optional secondary options. For a given image it creates a
 * ProjectedLayer frame processor that receives this context along with the settings and the image
 * context.
 */
using System;

internal class ProcessorContext : ImageFilter
{
    private readonly Fill primaryOptions;
    private readonly Brush3 secondaryOptions;
    private readonly ViewTransform source;
    private readonly ItemNodeList target;
    private readonly string name;
    private readonly TransformedShape fallbackOptions;
    private readonly Coordinate extraState;

    public ProcessorContext(ViewTransform source, ItemNodeList target, string name, Fill primaryOptions, TransformedShape fallbackOptions, Brush3 secondaryOptions = null)
    {
        // Only name gets a null check; source and target are stored as given.
        Guard.NotNull<string>(name, ResourceStrings.GetString(-1865258864));
        // Either options object may be null, but not both.
        if (primaryOptions == null && fallbackOptions == null)
            throw new ArgumentNullException(ResourceStrings.GetString(-1865258875));

        this.source = source;
        this.target = target;
        this.name = name;
        this.primaryOptions = primaryOptions;
        this.fallbackOptions = fallbackOptions;
        this.secondaryOptions = secondaryOptions;
    }

    public Fill GetPrimaryOptions()
    {
        return primaryOptions;
    }

    public Brush3 SecondaryOptions => secondaryOptions;

    public ViewTransform GetSource()
    {
        return source;
    }

    public ItemNodeList GetTarget()
    {
        return target;
    }

    public string GetName()
    {
        return name;
    }

    public TransformedShape GetFallbackOptions()
    {
        return fallbackOptions;
    }

    public Coordinate GetExtraState()
    {
        return extraState;
    }

    public FrameProcessor<TPixel> CreateImageProcessor<TPixel>(ExecutionSettings settings, Image<TPixel> image, Context context)
        where TPixel : unmanaged, IPixel<TPixel>
    {
        // Each call creates a new processor that holds a reference to this context.
        return new ProjectedLayer<TPixel>(settings, this, image, context);
    }
}
