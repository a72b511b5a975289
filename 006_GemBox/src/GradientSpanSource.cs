/// <summary>
/// Holds a start and an end float matrix, which Guard requires to have equal sizes when the source
/// is constructed, plus a reversed flag. These are exposed through getters on top of the settings,
/// image and context kept by the base source.
/// </summary>
internal sealed class GradientSpanSource<TPixel> : GradientSourceBase<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
  private readonly Matrix2<float> start;
  private readonly Matrix2<float> end;
  private readonly bool reversed;

  public GradientSpanSource(
    ExecutionSettings settings,
    in Matrix2<float> start,
    in Matrix2<float> end,
    bool reversed,
    Image<TPixel> image,
    Context context)
    : base(settings, image, context)
  {
    Size2 size = start.Size;
    Guard.IsTrue(size.Equals(end.Size), ResourceStrings.GetString(-1865159288), ResourceStrings.GetString(-1865159198));
    this.start = start;
    this.end = end;
    this.reversed = reversed;
  }

  public Matrix2<float> GetStart() => this.start;

  public Matrix2<float> GetEnd() => this.end;

  public bool IsReversed() => this.reversed;
}
