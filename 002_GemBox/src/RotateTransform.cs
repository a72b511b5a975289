/// <summary>
/// Transform that keeps the requested angle and hands its base class a matrix built by
/// MatrixChecks.axhx from angle and size. It also passes an output size from axif and a sampler, by
/// default KernelFactory2.jlw. Processing goes through a TransformProcessor over this transform.
/// </summary>
internal sealed class RotateTransform : ImageTransform2 {
    private readonly float angle;
    public RotateTransform(float angle, ColorSpace3 size) : this(angle, KernelFactory2.jlw(), size) { }
    public RotateTransform(float angle, IPixelOperation sampler, ColorSpace3 size) : this(MatrixChecks.axhx(angle, size), sampler, size) => this.angle = angle;
    private RotateTransform(System.Numerics.Matrix3x2 matrix, IPixelOperation sampler, ColorSpace3 size) : base(matrix, sampler, MatrixChecks.axif(size, matrix)) { }
    public float GetAngle() => angle;
    public override ImageProcessor2<TPixel> CreateProcessor<TPixel>(ImageCache cache, ImageFrame<TPixel> frame, ProcessingOptions options) => new TransformProcessor<TPixel>(cache, this, frame, options);
}
