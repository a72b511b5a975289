using System;

/// <summary>
/// Holds the source frame, opacity and colour list that each OpacityProcessor created here reads.
/// </summary>
internal sealed class ProcessorFactory : IEffect
{
    private readonly ImageFrame2 source;
    private readonly float opacity;
    private readonly ReadOnlyMemory<Color3> colors;



    /// <summary>
    /// Initializes a new instance of the <see cref="ProcessorFactory"/> class.
    /// </summary>
    /// <param name="source">The source image to apply the filter to.</param>
    /// <exception cref="System.ArgumentNullException"><paramref name="source"/> is null.</exception>
    public ProcessorFactory(ImageFrame2 source) : this(source, 1)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ProcessorFactory"/> class.
    /// </summary>
    /// <param name="source">The source image to apply the filter to.</param>
    /// <param name="opacity">
    /// The filter strength ranging from 0.0 to 1.0, where 1 means completely filtered image
    /// whereas 0 means the original image.
    /// </param>
    public ProcessorFactory(ImageFrame2 source, float opacity) : this(source, opacity, Color3.aovj)
    {
    }

    public ProcessorFactory(ImageFrame2 source, ReadOnlyMemory<Color3> colors) : this(source, 1, colors)
    {
    }

    /// <summary>
    /// Opacity is limited to the range 0 to 1, so 1.5 is stored as 1 and -0.2 as 0.
    /// </summary>
    public ProcessorFactory(ImageFrame2 source, float opacity, ReadOnlyMemory<Color3> colors)
    {
        Guard.hnv(colors.Length, 0, StringResources.GetString(1104299765));
        Guard.hnr(source, StringResources.GetString(1104309482));

        this.source = source;
        this.opacity = MathUtils.aglg(opacity, 0, 1);
        this.colors = colors;
    }



    public ImageFrame2 Source
    {
        get
        {
            return source;
        }
    }

    public float GetOpacity()
    {
        return opacity;
    }

    public ReadOnlyMemory<Color3> GetColors()
    {
        return colors;
    }

    /// <summary>
    /// A new processor is created per call; this factory itself keeps no per-render state.
    /// </summary>
    public IRenderScope<TPixel> CreateProcessor<TPixel>(RenderContext context, BufferDescriptor<TPixel> buffer, Placement placement) where TPixel : unmanaged, IElement<TPixel>
    {
        return new OpacityProcessor<TPixel>(context, this, buffer, placement);
    }
}
