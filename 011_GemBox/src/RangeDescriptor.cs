/*
 * Holds two float matrices of equal size plus a flag, and passes the context, sampler and bounds
 * to the base kernel.
 */
#nullable disable
internal sealed class RangeDescriptor<T0> : ScaleKernelBase<T0> where T0 : unmanaged, IPixel<T0>
{
  private readonly Matrix2D<float> start;
  private readonly Matrix2D<float> end;
  private readonly bool isClosed;

  public RangeDescriptor(
    RenderContext2 glGraphicsContext,
    in Matrix2D<float> range0,
    in Matrix2D<float> range1,
    bool hasOpaqueAlpha,
    Canvas3<T0> sampler,
    BoxRect bounds)
    : base(glGraphicsContext, sampler, bounds)
  {
    BoxSize size = range0.akia;
    // The constructor throws when the two matrices differ in size.
    Guard.IsTrue(size.Equals(range1.akia), StringTable.bvwc(-1060756352), StringTable.bvwc(-1060756242));
    this.start = range0;
    this.end = range1;
    // The hasOpaqueAlpha argument is the value that IsClosed later reports.
    this.isClosed = hasOpaqueAlpha;
  }

  public Matrix2D<float> GetStart() => this.start;

  public Matrix2D<float> GetEnd() => this.end;

  public bool IsClosed() => this.isClosed;
}
