/// <summary>
/// Builds a Gaussian kernel of 2 * settings.afao() + 1 entries from settings.afan(), so an afao()
/// of 3 gives 7 entries. ProcessBlocks hands that kernel to a bta processor, which processes the
/// source and is disposed afterwards.
/// </summary>
internal sealed class WeightedEncoder<TPixel> : dje<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
    private readonly float[] kernel;

    public WeightedEncoder(ImageCache cache, coa settings, ImageFrame<TPixel> frame, ProcessingOptions options) : base(cache, frame, options)
    {
        int size = settings.afao() * 2 + 1;
        kernel = KernelFactory.CreateGaussianKernel(size, settings.afan());
    }

    public float[] GetTable()
    {
        return kernel;
    }

    protected override void ProcessBlocks(ImageSource4<TPixel> source)
    {
        using (var processor = new bta<TPixel>(bqsf, GetTable(), false, bqse, akkf()))
        {
            processor.akkh(source);
        }
    }
}
