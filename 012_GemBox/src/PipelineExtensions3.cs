/// <summary>
/// Attaches a pixel processor to an element by wrapping it in a factory: a VectorProcessor becomes
/// a ProcessorFactory4, and a VectorBufferAction over Cursor becomes a RowProcessorFactory. Without
/// a Placement the factory is added through With; with a Placement it is added through WithOption
/// at that placement. Both factories receive the given PixelConversionModifiers, and each overload
/// returns whatever With or WithOption returns.
/// </summary>
internal static class PipelineExtensions3
{
    /// <summary>
    /// Overloads without options pass PixelConversionModifiers.None.
    /// </summary>
    public static Element3 Attach(this Element3 element, VectorProcessor processor)
        => element.Attach(processor, PixelConversionModifiers.None);

    public static Element3 Attach(this Element3 element, VectorProcessor processor, PixelConversionModifiers options)
        => element.With(new ProcessorFactory4(processor, options));

    public static Element3 Attach(this Element3 element, VectorProcessor processor, Placement placement)
        => element.Attach(processor, placement, PixelConversionModifiers.None);

    public static Element3 Attach(this Element3 element, VectorProcessor processor, Placement placement, PixelConversionModifiers options)
        => element.WithOption(new ProcessorFactory4(processor, options), placement);

    public static Element3 Attach(this Element3 element, VectorBufferAction<Cursor> action)
        => element.Attach(action, PixelConversionModifiers.None);

    public static Element3 Attach(this Element3 element, VectorBufferAction<Cursor> action, PixelConversionModifiers options)
        => element.With(new RowProcessorFactory(action, options));

    public static Element3 Attach(this Element3 element, VectorBufferAction<Cursor> action, Placement placement)
        => element.Attach(action, placement, PixelConversionModifiers.None);

    public static Element3 Attach(this Element3 element, VectorBufferAction<Cursor> action, Placement placement, PixelConversionModifiers options)
        => element.WithOption(new RowProcessorFactory(action, options), placement);
}
