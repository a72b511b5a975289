internal static class PipelineExtensions3
{
    /// <summary>
    /// Overloads without options pass ConversionOptions.None.
    /// </summary>
    public static Element3 Attach(this Element3 element, VectorProcessor processor)
        => element.Attach(processor, ConversionOptions.None);

    /// <summary>
    /// A whole processor is wrapped in ProcessorFactory4.
    /// </summary>
    public static Element3 Attach(this Element3 element, VectorProcessor processor, ConversionOptions options)
        => element.With(new ProcessorFactory4(processor, options));

    public static Element3 Attach(this Element3 element, VectorProcessor processor, Placement placement)
        => element.Attach(processor, placement, ConversionOptions.None);

    /// <summary>
    /// With a placement the factory is added through WithOption instead of With.
    /// </summary>
    public static Element3 Attach(this Element3 element, VectorProcessor processor, Placement placement, ConversionOptions options)
        => element.WithOption(new ProcessorFactory4(processor, options), placement);

    public static Element3 Attach(this Element3 element, VectorBufferAction<Cursor> action)
        => element.Attach(action, ConversionOptions.None);

    /// <summary>
    /// A cursor action is wrapped in RowProcessorFactory, otherwise added the same way as a
    /// processor.
    /// </summary>
    public static Element3 Attach(this Element3 element, VectorBufferAction<Cursor> action, ConversionOptions options)
        => element.With(new RowProcessorFactory(action, options));

    public static Element3 Attach(this Element3 element, VectorBufferAction<Cursor> action, Placement placement)
        => element.Attach(action, placement, ConversionOptions.None);

    public static Element3 Attach(this Element3 element, VectorBufferAction<Cursor> action, Placement placement, ConversionOptions options)
        => element.WithOption(new RowProcessorFactory(action, options), placement);
}
