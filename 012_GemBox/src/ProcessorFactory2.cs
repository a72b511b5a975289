/// <summary>
/// Effect that stores a worker count, which is 7 unless one is given, and creates a ProcessorImpl
/// for a pixel type by passing itself along with the context, buffer and placement.
/// </summary>
internal sealed class ProcessorFactory2 : IEffect
{
    private readonly int workerCount;

    public ProcessorFactory2(int workerCount)
    {
        this.workerCount = workerCount;
    }

    public ProcessorFactory2()
      : this(7)
    {
    }

    public int GetWorkerCount()
    {
        return workerCount;
    }

    public IRenderScope<TPixel> CreateProcessor<TPixel>(RenderContext context, BufferDescriptor<TPixel> buffer, Placement placement)
        where TPixel : unmanaged, IElement<TPixel>
    {
        return new ProcessorImpl<TPixel>(context, this, buffer, placement);
    }
}
