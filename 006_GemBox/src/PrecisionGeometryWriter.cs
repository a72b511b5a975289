/*
 * Runs GeometryWriter operations in a scaled coordinate space. Shapes and outlines are multiplied
 * by 10 to the power of the exponent before they are added, and every result path is multiplied
 * back by the inverse when copied out. The Try methods clear their outputs, run BeginExecute and a
 * build step, always call EndExecute, and report any exception as false. An optional Handler sees
 * each produced point in the original units through TransformPoint.
 */
using System;
using System.Runtime.CompilerServices;

#nullable disable
internal sealed class PrecisionGeometryWriter : GeometryWriter
{
  private readonly double scale;
  private readonly double inverseScale;
  private readonly string exponentRangeMessage = ResourceStrings.GetString(-1865243858);
  private PrecisionGeometryWriter.PointTransformHandler handler;

  public PrecisionGeometryWriter(int exponent = 2)
  {
    // The exponent must lie in -8..8. The default of 2 gives scale 100 and inverseScale 0.01, so
    // 1.25 enters as 125 and leaves again as 1.25.
    if (exponent < -8 || exponent > 8)
      throw new ArgumentRangeException(this.exponentRangeMessage);
    this.scale = Math.Pow(10.0, (double) exponent);
    this.inverseScale = 1.0 / this.scale;
  }

  public PrecisionGeometryWriter.PointTransformHandler Handler
  {
    get => this.handler;
    set => this.handler = value;
  }

  /// <summary>
  /// Called at the start of each Try method, so a Handler set or cleared between runs takes effect
  /// on the next run.
  /// </summary>
  private void UpdatePointCallback()
  {
    if (this.Handler != null)
      this.PointCallback = new GeometryWriter.PolyTree(this.TransformPoint);
    else
      this.PointCallback = (GeometryWriter.PolyTree) null;
  }

  private void TransformPoint(
    ContourPoint3 cbe,
    ContourPoint3 cbf,
    ContourPoint3 cbg,
    ContourPoint3 cbh,
    ref ContourPoint3 cbi)
  {
    // All five points are converted to user units for the handler, but only the tag left in d is
    // written back; cbi keeps its scaled X and Y.
    PointValue d = GeometryScaler.ScalePoint(cbi, this.inverseScale);
    this.Handler?.Invoke(GeometryScaler.ScalePoint(cbe, this.inverseScale), GeometryScaler.ScalePoint(cbf, this.inverseScale), GeometryScaler.ScalePoint(cbg, this.inverseScale), GeometryScaler.ScalePoint(cbh, this.inverseScale), ref d);
    cbi = new ContourPoint3(cbi.X, cbi.Y, d.tag);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void AddShape(
    ShapeGeometry a,
    MaskTarget b,
    bool c)
  {
    this.AddPathCore(GeometryScaler.ScaleShape(a, this.scale), b, c);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void AddOutline(
    OutlineGeometry a,
    MaskTarget b,
    bool c)
  {
    this.AddPathsCore(GeometryScaler.ScaleOutline(a, this.scale), b, c);
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void AddSubjectShape(ShapeGeometry a) => this.AddShape(a, MaskTarget.Subject, false);

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void AddSubjectShapeClosed(ShapeGeometry a) => this.AddShape(a, MaskTarget.Subject, true);

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void AddClipShape(ShapeGeometry a) => this.AddShape(a, MaskTarget.Clip, false);

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void AddSubjectOutline(OutlineGeometry a) => this.AddOutline(a, MaskTarget.Subject, false);

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void AddSubjectOutlineClosed(OutlineGeometry a) => this.AddOutline(a, MaskTarget.Subject, true);

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public void AddClipOutline(OutlineGeometry a) => this.AddOutline(a, MaskTarget.Clip, false);

  public bool TryOutline(
    SourceShape a,
    ClipShape b,
    OutlineGeometry c,
    OutlineGeometry d)
  {
    // Outputs are cleared before the run, so after a failure they are left empty.
    Contours eval1 = new Contours(0);
    Contours eval2 = new Contours(0);
    this.UpdatePointCallback();
    bool flag = true;
    c.Clear();
    d.Clear();
    try
    {
      this.BeginExecute(a, b);
      this.BuildResult(eval1, eval2);
    }
    catch
    {
      flag = false;
    }
    // EndExecute runs whether or not the build step threw.
    this.EndExecute();
    if (!flag)
      return false;
    // Results are scaled back by inverseScale as they are copied into the caller's outlines.
    c.Capacity = eval1.Count;
    foreach (ElementList2 peek in eval1)
      c.Add(GeometryScaler.ScaleElements(peek, this.inverseScale));
    d.Capacity = eval2.Count;
    foreach (ElementList2 peek in eval2)
      d.Add(GeometryScaler.ScaleElements(peek, this.inverseScale));
    return true;
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  public bool TryOutlineSimple(
    SourceShape a,
    ClipShape b,
    OutlineGeometry c)
  {
    // The second result set goes into a throwaway OutlineGeometry.
    return this.TryOutline(a, b, c, new OutlineGeometry(0));
  }

  public bool TryOutlineWithOptions(
    SourceShape a,
    ClipShape b,
    AngleProvider c,
    OutlineGeometry d)
  {
    c.Clear();
    d.Clear();
    // Tree mode is switched on and the AngleProvider receives the scale before the run; the tree
    // result is built into c, and only the flat paths go to d.
    this.UsingTree = true;
    c.SetScale(this.scale);
    this.UpdatePointCallback();
    Contours eval = new Contours(0);
    bool flag = true;
    try
    {
      this.BeginExecute(a, b);
      this.BuildResultTree(c, eval);
    }
    catch
    {
      flag = false;
    }
    this.EndExecute();
    if (!flag)
      return false;
    // Capacity is set only when there are paths to copy.
    if (eval.Count > 0)
    {
      d.Capacity = eval.Count;
      foreach (ElementList2 peek in eval)
        d.Add(GeometryScaler.ScaleElements(peek, this.inverseScale));
    }
    return true;
  }

  public bool TryOutlineWithOptionsSimple(SourceShape a, ClipShape b, AngleProvider c) => this.TryOutlineWithOptions(a, b, c, new OutlineGeometry(0));

  /// <summary>
  /// Receives four points in user units and, by reference, the point being produced; only that
  /// point's tag is kept afterwards.
  /// </summary>
  public delegate void PointTransformHandler(
    PointValue hbl,
    PointValue hbm,
    PointValue hbn,
    PointValue hbo,
    ref PointValue hbp);
}
