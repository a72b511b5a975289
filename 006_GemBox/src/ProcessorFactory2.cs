/// <summary>
/// Holds a struct argument of type T0, and each CreateProcessor call returns a new cy&lt;T0,
/// TPixel&gt; built from the settings, that argument, the image and the context.
/// </summary>
internal sealed class ProcessorFactory2<T0>:ImageFilter where T0:struct, vf{

    private readonly T0 argument;
    public ProcessorFactory2(T0 argument) {
        this.argument = argument;
    }
    public T0 GetArgument () {
        return this.argument;
    }
    public FrameProcessor<TPixel> CreateProcessor<TPixel>(ExecutionSettings settings, Image<TPixel> image, Context context) where TPixel : unmanaged, IPixel<TPixel> {
        return new cy<T0, TPixel>(settings, this.GetArgument(), image, context);
    }
}
